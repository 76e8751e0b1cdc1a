using UnityEngine;

public class Noah : MonoBehaviour
{
    // the player's stats
    public int hp;
    public int mood;
    public int strength;
    public int eq; // the shelter, in the log
    public int progress; // the boat
    public int day;
    public int week;
    public int chance;
    public int money;
}
