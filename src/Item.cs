using UnityEngine;

public class Item : MonoBehaviour
{
    public enum ItemType
    {
        ATKUP, //공격력 업(3단계)
        Invincibility, //무적
        Durability, // 내구도 업
        Fuel, // 연료
        Score, // 스코어
    }

    public ItemType type;
}
