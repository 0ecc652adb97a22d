/*
 * Builds a number of the form (123) 456-7890 from digits typed one at a time and rejects
 * non-digits with (char)0. While the text is shorter than 14 characters, each digit is appended
 * together with any bracket, space or hyphen due at that length.
 */
using UnityEngine;
using TMPro;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Check if input character is valid.
            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;
            // Every case up to the current length overwrites pos, but only the case equal to
            // text.Length changes text, so the last pass decides both. For example, "(123) " has
            // length 6, gets the digit appended and sets pos to 7. At 14 characters or more, no
            // case adds text, pos ends at 14 and ch is still returned.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Lengths 1, 4, 5 and 9 never arise from typing digits in order; those cases
                    // add the separator that is missing before the digit.
                    case 0: if (i == length) text = "(" + ch;     pos = 2;  break;
                    case 1: if (i == length) text += ch;                    pos = 2; break;
                    case 2: if (i == length) text += ch;          pos = 3; break;
                    case 3: if (i == length) text += ch + ") ";   pos = 6;  break;
                    case 4: if (i == length) text += (") " + ch); pos = 7;  break;
                    case 5: if (i == length) text += " " + ch;    pos = 7;  break;
                    case 6: if (i == length) text += ch;          pos = 7;  break;
                    case 7: if (i == length) text += ch;          pos = 8;  break;
                    case 8: if (i == length) text += ch + "-";    pos = 10; break;
                    case 9: if (i == length) text += "-" + ch;    pos = 11; break;
                    case 10: if (i == length) text += ch;         pos = 11; break;
                    case 11: if (i == length) text += ch;         pos = 12; break;
                    case 12: if (i == length) text += ch;         pos = 13; break;
                    case 13: if (i == length) text += ch;         pos = 14; break;
                }
            }

            return ch;
        }
    }
}
