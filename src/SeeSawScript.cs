/*
 * A trap-door variant that records and replays its door's position and z rotation for solution
 * playback and pushes the door with two impulses when a bomb explodes.
 */
using UnityEngine;

public class SeeSawScript : TrapDoorScript {

    public override void RecordChanges(SolutionPlaybackFrame frame) {
        // Records only after z rotation moves 0.1 degrees from the last record; eulerAngles wraps
        // at 360, so 359.95 to 0 also records.
        if (Mathf.Abs(lastRotation - door.transform.eulerAngles.z) < .1) return;
        
        Debug.Log("trapdoor record: " + door.transform.eulerAngles.z + " index:"+index);
        frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, index, door.transform.position, door.transform.eulerAngles.z, PlaybackAction.Default));
        lastPos = door.transform.position;
        lastRotation = door.transform.eulerAngles.z;
        
    }

    public override void Playback(SolutionPlayback playback) {
        if (playback.item != PlaybackItem.obstacle) return;
        if (playback.i != index) return;

        // The depth comes from this object's transform rather than from the record.
        door.transform.position = playback.ToVector3(transform.position.z);
        door.transform.eulerAngles = playback.ToEulerAngle();
    }
    
    public override void BombDidExplode(BombScript bomb)
    {
        // Impulses hit both door ends, half the x scale from the centre, so ends at unequal
        // distances from the bomb get unequal pushes and the door turns.
        Vector3 rightVector = door.transform.right * door.transform.localScale.x * 0.5f;

        Rigidbody2D rigidBody = door.GetComponent<Rigidbody2D>();
        if (rigidBody != null)
        {
            Vector3 pos = door.transform.position + rightVector;
            Vector3 dir = pos - bomb.transform.position;
            float dist = dir.magnitude;
            float minDist = 6f * bomb.scale;
            // Clamping to 6*scale caps the force: at scale 1 an end 2 units away is treated as 6.
            if (dist <minDist) dist = minDist;
            rigidBody.AddForceAtPosition(GameGlobals.bombForce * 3f * bomb.scale*dir.normalized/dist, pos, ForceMode2D.Impulse);

            pos = door.transform.position - rightVector;
            dir = pos - bomb.transform.position;
            dist = dir.magnitude;
            minDist = 6f * bomb.scale;
            if (dist < minDist) dist = minDist;
            rigidBody.AddForceAtPosition(GameGlobals.bombForce * 3f * bomb.scale * dir.normalized / dist, pos, ForceMode2D.Impulse);
        }
    }
}
