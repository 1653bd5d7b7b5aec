/*
 * Turns a knob when the mouse is dragged around it, and slides a separate pointer left or right
 * between two border objects to match. OnMouseDrag finds which of four boxes contains the cursor;
 * each box is spanned by two consecutive sectors points. It then compares the cursor with its
 * previous drag position to choose the turning direction.
 */
using UnityEngine;

public class potarComponent : MonoBehaviour {

    // x, y = high x02, y02 = right x03, y03 = bot, x04 y04 = left
    public Vector3[] sectors;
    public GameObject pointer;
    public GameObject borderMin;
    public GameObject borderMax;

    /// <summary>
    /// Previous drag position, set at Start and then after every unblocked drag event, including
    /// ones outside all four boxes.
    /// </summary>
    Vector3 lastMousePosition;

    /// <summary>
    /// While true, drags are ignored entirely and lastMousePosition is not updated.
    /// </summary>
    public bool blockButton = false;

    public bool mouseDown;

    // Use this for initialization
    void Start () {
        lastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    
    // Update is called once per frame
    void Update () {
        mouseDown = Input.GetMouseButton(0);
    }


    void OnMouseDrag()
    {
        if(!blockButton)
        {
            Vector3 clickLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only diagonal motion counts: x and y must both change in the pair of directions
            // listed for that box, otherwise the knob does not turn.
            if (clickLocation.x <= sectors[0].x && clickLocation.x > sectors[1].x && clickLocation.y <= sectors[0].y && clickLocation.y > sectors[1].y)
            {
                if(clickLocation.x < lastMousePosition.x && clickLocation.y < lastMousePosition.y)
                {
                    // At 500 degrees per second, with deltaTime 0.02, one drag event turns the
                    // knob 10 degrees and moves the pointer 0.04 units.
                    transform.Rotate(Vector3.back * Time.deltaTime * 500);
                    movePointer(1);
                }
                else if(clickLocation.x > lastMousePosition.x && clickLocation.y > lastMousePosition.y)
                {
                    transform.Rotate(Vector3.forward * Time.deltaTime * 500);
                    movePointer(0);
                }
            }
            else if (clickLocation.x <= sectors[1].x && clickLocation.x > sectors[2].x && clickLocation.y >= sectors[1].y && clickLocation.y < sectors[2].y)
            {
                if (clickLocation.x < lastMousePosition.x && clickLocation.y > lastMousePosition.y)
                {
                    transform.Rotate(Vector3.back * Time.deltaTime * 500);
                    movePointer(1);
                }
                else if (clickLocation.x > lastMousePosition.x && clickLocation.y < lastMousePosition.y)
                {
                    transform.Rotate(Vector3.forward * Time.deltaTime * 500);
                    movePointer(0);
                }
            }
            else if (clickLocation.x >= sectors[2].x && clickLocation.x < sectors[3].x && clickLocation.y >= sectors[2].y && clickLocation.y < sectors[3].y)
            {
                if (clickLocation.x > lastMousePosition.x && clickLocation.y > lastMousePosition.y)
                {
                    transform.Rotate(Vector3.back * Time.deltaTime * 500);
                    movePointer(1);
                }
                else if (clickLocation.x < lastMousePosition.x && clickLocation.y < lastMousePosition.y)
                {
                    transform.Rotate(Vector3.forward * Time.deltaTime * 500);
                    movePointer(0);
                }
            }
            else if (clickLocation.x >= sectors[3].x && clickLocation.x < sectors[0].x && clickLocation.y <= sectors[3].y && clickLocation.y > sectors[0].y)
            {
                if (clickLocation.x > lastMousePosition.x && clickLocation.y < lastMousePosition.y)
                {
                    transform.Rotate(Vector3.back * Time.deltaTime * 500);
                    movePointer(1);
                }
                else if (clickLocation.x < lastMousePosition.x && clickLocation.y > lastMousePosition.y)
                {
                    transform.Rotate(Vector3.forward * Time.deltaTime * 500);
                    movePointer(0);
                }
            }

            lastMousePosition = clickLocation;
        }
    }

    /// <summary>
    /// dir 0 moves the pointer left at 2 units per second while its x is above borderMin's; any
    /// other value moves it right while its x is below borderMax's. The bound is checked before
    /// each step.
    /// </summary>
    public void movePointer(int dir)
    {
        if(dir == 0)
        {
            if (pointer.transform.position.x > borderMin.transform.position.x)
            {
                pointer.transform.Translate(Vector3.left * Time.deltaTime * 2);
            }
        }
        else
        {
            if(pointer.transform.position.x < borderMax.transform.position.x)
            {
                pointer.transform.Translate(Vector3.right * Time.deltaTime * 2);
            }
        }
    }
}
