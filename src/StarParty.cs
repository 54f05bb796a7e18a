/*
 * Spawns a burst of StarParticles around partyTRN. When enabled it can first move itself into the
 * game view at the same screen spot, and it can start the burst right away.
 */
using UnityEngine;
using DigIt;

public class StarParty : MonoBehaviour
{
    public Transform particlePrefab;
    public RectTransform rectTRN;
    public RectTransform partyTRN;

    public int amount = 20;
    public float maxSpeed = 1;
    public bool playOnEnable = false;
    public bool moveOnEnable = false;
    float size = 1;


    void OnEnable()
    {
        if (moveOnEnable)
        {
            RectTransform parent = GameView.instance.transform as RectTransform;
            RectTransform canvas = UIManager.instance.canvasTransform;

            transform.SetParent(parent);
            transform.localScale = Vector3.one;

            // Viewport position relative to the canvas pivot, scaled by the canvas size: viewport
            // (0.75, 0.5) with pivot (0.5, 0.5) on a 1080 by 1920 canvas gives (270, 0).
            Vector3 cameraPos = ((Vector2)Camera.main.WorldToViewportPoint(transform.position) - canvas.pivot);
            cameraPos.x *= canvas.sizeDelta.x;
            cameraPos.y *= canvas.sizeDelta.y;
            cameraPos.z = -1;
            rectTRN.anchoredPosition3D = cameraPos;
        }

        if (playOnEnable)
        {
            Show();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Scales both this object and the particles' maxSpeed by size.
    /// </summary>
    public void Show(float size)
    {
        transform.localScale = Vector3.one * size;
        this.size = size;
        Show();
    }

    public void Show()
    {
        // Nothing is spawned when no GameManager exists.
        if (GameManager.instance == null)
            return;

        float canvasScale = UIManager.instance.canvasTransform.localScale.x;

        for (int i = 0; i < amount; i++)
        {
            Transform part = particlePrefab.transform;

            RectTransform rectTransform = Instantiate(particlePrefab) as RectTransform;

            rectTransform.SetParent(transform);
            rectTransform.gameObject.SetActive(true);
            rectTransform.localScale = Vector3.one;
            // Each clone gets its index, so the particles spread evenly around partyTRN's outline.
            rectTransform.GetComponent<StarParticle>().Init(partyTRN, i, amount, canvasScale, maxSpeed * size);
        }
    }
}
