/*
 * Rotates this object while the left mouse button drags it. A press whose ray hits this collider
 * records the mouse as a world point and stores the current rotation. Each later frame sets the
 * rotation from the total mouse offset since the press, unless a ray cast from the player along
 * the mouse movement hits a Collidable object. Releasing the button ends the drag.
 */
using UnityEngine;

public class ClickToDrag : MonoBehaviour {

    public Player player;
    public GameObject rotTarget;
    public Vector3 startPos;
    public Vector3 startRot;
    public float rotationVector;
    public Vector3 currentMousePos;
    public Vector3 lastPos;
    public Vector3 currentLookDir;
            
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits;
            // Checks every hit within 200 units, so other colliders in front do not prevent the
            // drag from starting.
            hits = Physics.RaycastAll(ray, 200);
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    rotTarget = hit.collider.gameObject;
                    startPos = Input.mousePosition;
                    // The point is placed ten units in front of the camera. Screen y and x are
                    // passed in this order here and on every later frame, so the offsets compare
                    // like with like.
                    startPos = Camera.main.ScreenToWorldPoint(new Vector3(startPos.y, startPos.x, 10));
                    lastPos = startPos;
                    startRot = rotTarget.transform.rotation.eulerAngles;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            rotTarget = null;
        }

        if (rotTarget != null)
        {
            currentMousePos = Input.mousePosition;
            currentMousePos = Camera.main.ScreenToWorldPoint(new Vector3(currentMousePos.y, currentMousePos.x, 10));
            // The movement since the last accepted point, with x and y swapped, gives the
            // direction tested for obstacles.
            Vector3 lookDir = lastPos - currentMousePos;
            lookDir = new Vector3(lookDir.y, lookDir.x, lookDir.z);
            Ray ray = new Ray(player.transform.position, lookDir);
            Debug.DrawRay(player.transform.position, lookDir);
            RaycastHit[] hits;
            bool canMove = true;
            // The ray length is 5 / rotationVector, so a value of 0.5 tests 10 units.
            hits = Physics.RaycastAll(ray, 1 / (rotationVector / 5));
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.tag == "Collidable")
                {
                    canMove = false;
                }
            }
            Vector3 lookDif = startPos - currentMousePos;
            if (canMove)
            {
                lastPos = currentMousePos;
                lookDif = new Vector3(-lookDif.x, lookDif.y, lookDif.z);
                // The rotation comes from the total offset since the press, not from a per-frame
                // step. An offset whose x is 2, with rotationVector 0.5, changes the x angle by
                // -1.
                rotTarget.transform.rotation = Quaternion.Euler(startRot + lookDif * rotationVector);
            }
            else
            {
                // A blocked move shifts the drag origin and keeps the rotation reached, so the
                // rotation does not jump once the path is clear again.
                startPos = startPos - lookDif;
                startRot = rotTarget.transform.rotation.eulerAngles;
            }
        }
    }
}
