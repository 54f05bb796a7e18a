/*
 * Pressing and holding this UI element for 8 seconds opens the VoodooSauce cohort debug menu;
 * releasing the press or moving the pointer off first cancels the pending call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TriggerCohortMenu : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    public void OnPointerDown(PointerEventData eventData = null) {
        Invoke("ShowCohortDebugMenu", 8f);
    }

    public void OnPointerUp(PointerEventData eventData = null) {
        CancelInvoke("ShowCohortDebugMenu");
    }

    public void OnPointerExit(PointerEventData eventData = null) {
        CancelInvoke("ShowCohortDebugMenu");
    }

    void ShowCohortDebugMenu() {
        VoodooSauce.ShowCohortDebugMenu();
    }
}
