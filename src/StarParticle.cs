/*
 * One star in a burst. Init places it on the outline of a rect, at the share of the perimeter
 * given by its index, and aims it outward from the rect's center at a random speed. Update applies
 * gravity and moves it in unscaled time, stretching and turning the tail along its velocity.
 * Count_CR shrinks it and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarParticle : MonoBehaviour
{
    public Vector3 pos;
    public Vector3 move;
    public Vector3 tailScale;
    public RectTransform rectTRN;
    public Transform star;
    public Transform tail;
    public bool onlyUp = false;

    float scale;
    float speed;

    public void Init(RectTransform rectTransform, int index, int amount, float scale, float maxSpeed)
    {
        this.scale = scale;

        pos = rectTransform.position;

        // Particle 4 of 20 starts at 0.2, before the random offset of up to 0.1.
        float value = index * 1.0f / amount;

        float perimeter = (rectTransform.rect.height + rectTransform.rect.width) * 2;

        //Figure out which direction the particle need to spawn'
        float frameRight = rectTransform.rect.width / perimeter;
        // A horizontal and a vertical edge's shares of the perimeter. A 300 by 100 rect gives
        // 0.375 and 0.125, so the top edge covers 0 to 0.375, the right edge to 0.5, the bottom
        // edge to 0.875 and the left edge to 1. A value of 0.45 lands 60% of the way down the
        // right edge.
        float frameBottom = rectTransform.rect.height / perimeter;

        value += Random.value * 0.1f;//Add a little random so that they arn't in a perfect cross on the corners.

        if (value <= frameRight)
        {
            pos = GetPos(rectTransform.position + (Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale),
                        rectTransform.position + (Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale),
                        0, frameRight, value);
        }
        else if (value <= frameRight + frameBottom)
        {
            pos = GetPos(rectTransform.position + (Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale),
                        rectTransform.position + (Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale),
                        frameRight, frameRight + frameBottom, value);
        }
        else if (value <= frameRight + frameBottom + frameRight)
        {
            pos = GetPos(rectTransform.position + (Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale),
                        rectTransform.position + (Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale),
                        frameRight + frameBottom, frameRight + frameBottom + frameRight, value);
        }
        else
        {
            pos = GetPos(rectTransform.position + (Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale),
                        rectTransform.position + (Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale),
                        frameRight + frameBottom + frameRight, 1, value);
        }

        // Direction away from the rect center, shortened by a random 0.5 to 1.
        move = pos - rectTransform.position;
        move *= Random.Range(0.5f, 1);

        float rectRatio = rectTransform.rect.width / rectTransform.rect.height;

        // Dividing x by width/height evens out the spread on wide rects, e.g. a ratio of 3 cuts x
        // to a third.
        if (rectRatio > 0)
            move.x /= rectRatio;
        else
            move.y /= rectRatio;

        if (onlyUp)
            move.y = Mathf.Abs(move.y);

        speed = Random.Range(maxSpeed * 0.25f, maxSpeed);
        // A speed between a quarter of and the full maxSpeed, times 300 units per second.
        move = move.normalized * speed * 300;

        if (tail != null)
            tailScale = tail.localScale;

        star.localScale = Vector3.one * Random.Range(0.5f, 1.5f);

        StartCoroutine("Count_CR");
    }

    // Update is called once per frame
    void Update()
    {
        // Gravity of 400 units per second squared, in unscaled time so the burst keeps running
        // whatever the time scale.
        move += Vector3.down * 400 * Time.unscaledDeltaTime;
        pos += move * scale * Time.unscaledDeltaTime;

        rectTRN.position = pos;

        if (tail != null)
        {
            tailScale.y = move.magnitude / 150;

            tail.localScale = tailScale;
            tail.eulerAngles = Vector3.forward * RSMath.GetAngle(move.x, -move.y, true);
        }
    }

    /// <summary>
    /// Interpolates between two corners by where p falls between p1 and p2; f is not clamped.
    /// </summary>
    Vector3 GetPos(Vector3 pos1, Vector3 pos2, float p1, float p2, float p)
    {
        float f = (p - p1) / (p2 - p1);

        Vector3 dif = pos2 - pos1;

        return pos1 + (dif * f);
    }

    IEnumerator Count_CR()
    {
        // Lifetime grows with speed: speed 0.6 gives 1.8 seconds, over which scale eases from 1 to
        // 0.001.
        float duration = 3 * speed;
        float pastTime = 0;

        float from = 1f;
        float to = 0.001f;
        float value = from;

        while (pastTime < duration)
        {
            value = RSLerp.EaseInOutCubic(from, to, pastTime, duration);
            transform.localScale = Vector3.one * value;

            yield return new WaitForEndOfFrame();
            pastTime = Mathf.Min(duration, pastTime + Time.unscaledDeltaTime);
        }

        Destroy(gameObject);
    }
}
