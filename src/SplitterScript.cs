/*
 * Scatters amount fragments around this object at random angles and distances. All of them share
 * one random lifetime of 1 to 2 seconds, after which the container is destroyed along with its
 * children.
 */
using UnityEngine;

public class SplitterScript : MonoBehaviour {
    public SplitterPart prefab;

    public void Init(int amount, float radius) {
        float lifetime = UnityEngine.Random.Range(1f, 2f);
        Destroy(this.gameObject, lifetime);

        float range = 9;
        for (int i = 0; i < amount; i++) {
            // The first part uses the object the prefab field points to, not a copy.
            SplitterPart part = this.prefab;
            if (i > 0) part = Instantiate(this.prefab);

            float rot = UnityEngine.Random.value * 360;
            // Distance is eased between 1 and radius, and depth falls between 0.5 and 9.5 around a
            // base of 5.
            float dist = RSLerp.EaseOutQuad(1f, radius, UnityEngine.Random.value, 1f);
            float depth = 5 + UnityEngine.Random.Range(-range/2,range/2);
			
            part.transform.SetParent(this.transform);
            part.transform.eulerAngles = Vector3.forward * rot;
            part.transform.localPosition = Vector3.right * RSMath.Cos(rot) * dist + Vector3.up * RSMath.Sin(rot) * dist + Vector3.forward * depth;
            part.Init(UnityEngine.Random.Range(0.4f, 0.8f), lifetime);
        }
    }
}
