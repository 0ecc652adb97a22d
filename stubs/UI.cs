/*
 * Stand-in for Unity's UI and for TextMeshPro, written for this project: the widgets' values that
 * the scripts read and write.
 */
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        [SerializeField] float fill = 1;

        // Kept within 0..1.
        public float fillAmount
        {
            get => fill;
            set => fill = System.Math.Clamp(value, 0f, 1f);
        }
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace TMPro
{
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        public int value;
    }

    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
