/*
 * Pairs a position with a direction; didCollide starts false.
 */
using UnityEngine;

public class PosDir
{
    public Vector3 pos;
    public Vector3 dir;
    public bool didCollide;

    public PosDir(Vector3 pos, Vector3 dir)
    {
        this.pos = pos;
        this.dir = dir;
    }
}
