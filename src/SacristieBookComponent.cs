/*
 * Represents a book in the sacristy puzzle. Releasing the mouse asks SwitchBooks to swap books.
 * The book becomes ok while it overlaps a MiniGameLocation trigger whose name contains the book's
 * name and no swap is running. Nothing here sets isOk back to false. setToCorrectPosition snaps
 * the book onto correctLocation.
 */
using UnityEngine;
using Goetia;

public class SacristieBookComponent : MonoBehaviour
{

    public bool isOk;
    public SwitchBooks switchBook;
    public GameObject correctLocation;
    public bool debug;

    void OnMouseUp()
    {
        switchBook.switchBooks(this.gameObject);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Matching is by substring, so a location named "Slot_Book1" accepts a book named "Book1".
        if (!isOk && other.tag == "MiniGameLocation" && other.name.Contains(this.gameObject.name) && !switchBook.LaunchSwitch)
            this.isOk = true;
    }

    public void setToCorrectPosition()
    {
        // Keeps the book's own z and resets its rotation; isOk is not changed here.
        this.gameObject.transform.position = new Vector3(this.correctLocation.transform.position.x,
                                                                this.correctLocation.transform.position.y,
                                                                this.transform.position.z);
        
        this.gameObject.transform.localRotation = Quaternion.identity;
    }
}
