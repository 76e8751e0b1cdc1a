/*
 * Its effect raises Noah's eq by one and logs the reading.
 */
using UnityEngine;

public class EQBook : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.eq++;
        WriteToFile.writeTF.logTxt.text += "\n你读了几页情商书，学着与孤独相处，庇护所+1";
    }
}
