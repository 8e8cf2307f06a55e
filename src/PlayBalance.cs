/*
 * Play-balance row: x position, speed percentages and an angle.
 */
using System;

[Serializable]
public class PlayBalance
{
    public int Xposition;
    public int LineSpeed;
    public int BubbleSpeed;
    public int Angle;
}
