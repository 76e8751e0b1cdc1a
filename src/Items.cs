using UnityEngine;

public abstract class Items : MonoBehaviour
{
    public bool isActive = false;

    // fixed by the item's class; saved in activeItemsName.dat and matched back at load
    public string GetName()
    {
        return GetType().Name;
    }

    public void SetActive()
    {
        isActive = true;
    }

    public void Confiscate()
    {
        isActive = false;
    }

    public abstract void Effect(); // once a day, while active
}
