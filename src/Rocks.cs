/*
 * Its effect raises Noah's eq by one and logs the stones.
 */
using UnityEngine;

public class Rocks : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.eq++;
        WriteToFile.writeTF.logTxt.text += "\n你搬来石头垒在庇护所四周，庇护所+1";
    }
}
