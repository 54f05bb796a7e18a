/*
 * Keeps this full-width RectTransform flush with the screen, insetting its top by topMargin and
 * its bottom by bottomMargin only when the main camera's aspect is below 0.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SafeZone : MonoBehaviour
{
    public static SafeZone instance;
    float topMargin = 29f;
    float bottomMargin;

    float aspect;

    Camera cam;
    

    void Awake () {
        instance = this;
        cam = Camera.main;    
    }

    void Start()
    {
        UpdatePanel();
    }

    void OnEnable()
    {
        UpdatePanel();
    }

    void LateUpdate()
    {
    }

    void UpdatePanel()
    {
        float a = cam.aspect;

        // The cached aspect starts at 0, so the first call applies offsets and the later of
        // OnEnable/Start returns early.
        if (aspect == a) return;

        aspect = a;

        RectTransform panelTransform = GetComponent<RectTransform> ();
       
        var minAnchor = panelTransform.offsetMin;
        var maxAnchor = panelTransform.offsetMax;

        bool portrait = aspect < 0.5f;

        minAnchor.x = 0;
        maxAnchor.x = 0;

        minAnchor.y = portrait?bottomMargin:0;
        maxAnchor.y = portrait?-topMargin:0;
        
        panelTransform.offsetMax = maxAnchor;
        panelTransform.offsetMin = minAnchor;
    }
}
