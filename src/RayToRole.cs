/*
 * On each frame with a new mouse press or touch, casts a ray from this camera through the pointer
 * up to 1000 units on the Default layer, and calls PlayRaycastClickEvent on any RoleView the hit
 * collider carries.
 */
using VELLAVO.Role;
using UnityEngine;

public class RayToRole : MonoBehaviour
{
    private Camera m_Cam;

    private LayerMask m_Mask = 0;

    private void Start()
    {
        m_Cam = GetComponent<Camera>();
        m_Mask = 1 << LayerMask.NameToLayer("Default");
    }

    private void Update()
    {
        bool bTouch = Input.GetMouseButtonDown(0)
            || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        if (!bTouch)
            return;
        // A touch that lands on a UI element is ignored, so UI taps do not reach roles.
        if (Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            return;

        Ray ray = m_Cam.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, m_Mask.value))
        {

            Debug.DrawLine(ray.origin, hit.point);

            GameObject objHit = hit.collider.gameObject;
            if (objHit != null)
            {
                RoleView roleView = objHit.GetComponent<RoleView>();
                if (roleView != null)
                {
                    roleView.PlayRaycastClickEvent();
                }
            }
        }
    }
}
