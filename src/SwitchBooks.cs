/*
 * Swaps two books by animating their local positions. switchBooks picks a first book, which rises
 * one unit; picking it again lowers it, and picking another book raises that one and starts the
 * swap. Update drives each phase through moveBook, which places a book along a straight line by
 * elapsed time and reports arrival. Once both are raised they cross to each other's raised spot at
 * speed 3, then drop to each other's original spot at speed 2, after which every field resets for
 * the next pair.
 */
using UnityEngine;

public class SwitchBooks : MonoBehaviour {

    public GameObject firstItem;
    public GameObject secondItem;

    bool launchSwitch = false;

    bool firstItemIsReady = false;
    bool secondItemIsReady = false;

    Vector3 firstItemInitPos;
    Vector3 secondItemInitPos;

    Vector3 firstItemEndPos;
    Vector3 secondItemEndPos;

    float startTimeFirst;
    float startTimeSecond;
    float journeyFirstItem;
    float journeySecondItem;

    /// <summary>
    /// Set when the lone first book is picked again; its lowering then runs in Update and blocks
    /// further picks.
    /// </summary>
    bool firstGoDown = false;

    /// <summary>
    /// isInit marks that the current swap phase has captured its start times and distances; mvtIsOk
    /// marks that the crossing is done and the return phase is running.
    /// </summary>
    bool isInit = false;
    bool mvtIsOk = false;
	
	void Start () {
	
	}

    public bool LaunchSwitch
    {
        get { return launchSwitch; }
    }

    void Update()
    {
        if (launchSwitch && firstItemIsReady && secondItemIsReady)
        {
            if (!mvtIsOk)
            {
                if (!isInit)
                {
                    isInit = true;          
                    startTimeFirst = Time.time;
                    journeyFirstItem = Vector3.Distance(firstItemEndPos, secondItemEndPos);
                    startTimeSecond = Time.time;
                    journeySecondItem = Vector3.Distance(secondItemEndPos, firstItemEndPos);
                    SpriteRenderer firstSpriteRenderer = firstItem.GetComponent<SpriteRenderer>();
                    // Each book draws one order higher during the crossing and one lower when the
                    // return starts, so both end at their starting order.
                    firstSpriteRenderer.sortingOrder = firstSpriteRenderer.sortingOrder + 1;
                    SpriteRenderer secondSpriteRenderer = secondItem.GetComponent<SpriteRenderer>();
                    secondSpriteRenderer.sortingOrder = secondSpriteRenderer.sortingOrder + 1;
                }

                // Both books share one start time and the same crossing distance, so they arrive
                // together.
                bool isOkFirst = this.moveBook(startTimeFirst, journeyFirstItem, firstItem, firstItemEndPos, secondItemEndPos, 3);
                bool isOkSecond = this.moveBook(startTimeSecond, journeySecondItem, secondItem, secondItemEndPos, firstItemEndPos, 3);

                mvtIsOk = isOkFirst && isOkSecond;

                if (mvtIsOk)
                {
                    // Cleared so the return phase captures fresh start times and distances.
                    isInit = false;
                }
            }
            else
            {
                if (!isInit)
                {
                    isInit = true;
                    startTimeFirst = Time.time;
                    journeyFirstItem = Vector3.Distance(secondItemEndPos, secondItemInitPos);
                    startTimeSecond = Time.time;
                    journeySecondItem = Vector3.Distance(firstItemEndPos, firstItemInitPos);
                    SpriteRenderer firstSpriteRenderer = firstItem.GetComponent<SpriteRenderer>();
                    firstSpriteRenderer.sortingOrder = firstSpriteRenderer.sortingOrder - 1;
                    SpriteRenderer secondSpriteRenderer = secondItem.GetComponent<SpriteRenderer>();
                    secondSpriteRenderer.sortingOrder = secondSpriteRenderer.sortingOrder - 1;
                }

                // Each book now settles on the other's original spot.
                bool moveBackOkFirst = this.moveBook(startTimeFirst, journeyFirstItem, firstItem, secondItemEndPos, secondItemInitPos, 2f);
                bool moveBackOkSecond = this.moveBook(startTimeSecond, journeySecondItem, secondItem, firstItemEndPos, firstItemInitPos, 2f);

                if(moveBackOkFirst && moveBackOkSecond)
                {
                    firstItem = null;
                    secondItem = null;

                    launchSwitch = false;
                    firstItemIsReady = false;
                    secondItemIsReady = false;

                    isInit = false;
                    mvtIsOk = false;
                }
            }   
        }
        else
        {
            // Before the swap starts, this raises the first book; if switchBooks has already
            // reversed its path, the same call carries it back down.
            if (firstItem != null && firstItemIsReady == false)
            {
                firstItemIsReady = this.moveBook(startTimeFirst, journeyFirstItem, firstItem, firstItemInitPos, firstItemEndPos, 2);
            }
            else if (firstGoDown)
            {
                bool moveDownOk = this.moveBook(startTimeFirst, journeyFirstItem, firstItem, firstItemInitPos, firstItemEndPos, 2);

                if(moveDownOk)
                {
                    firstItem = null;
                    firstGoDown = false;
                    firstItemIsReady = false;
                }
            }

            if (secondItem != null && secondItemIsReady == false)
            {
                secondItemIsReady = this.moveBook(startTimeSecond, journeySecondItem, secondItem, secondItemInitPos, secondItemEndPos, 2);
            }
        }
    }

    public bool moveBook(float startTime, float journey, GameObject item, Vector3 initPos, Vector3 endPos, float speed)
    {
        bool isOk = false;

        // Vector3.Lerp clamps its fraction, so a late call leaves the item exactly at endPos; e.g.
        // journey 1 and speed 2 reach the end 0.5 s after startTime.
        float distCovered = (Time.time - startTime) * speed;
        float fracJourney = distCovered / journey;
        item.transform.localPosition = Vector3.Lerp(initPos, endPos, fracJourney);

        if(fracJourney >= 1.0f)
        {
            isOk = true;
        }

        return isOk;
    }

    public void switchBooks(GameObject book)
    {
        // Picks are ignored while a swap or a lowering runs.
        if (!launchSwitch && !firstGoDown)
        {
            if (firstItem == null)
            {
                firstItem = book;
                startTimeFirst = Time.time;
                firstItemInitPos = firstItem.transform.localPosition;
                firstItemEndPos = firstItemInitPos;
                firstItemEndPos.y = firstItemEndPos.y + 1f;
                journeyFirstItem = Vector3.Distance(firstItemInitPos, firstItemEndPos);
            }
            else if (firstItem == book && !firstGoDown)
            {
                startTimeFirst = Time.time;
                firstItemEndPos = firstItemInitPos;
                // Lowering starts from wherever the book is now, so an interrupted rise only
                // travels back the distance already climbed.
                firstItemInitPos = firstItem.transform.localPosition;
                journeyFirstItem = Vector3.Distance(firstItemInitPos, firstItemEndPos);
                firstGoDown = true;
            }
            else if (secondItem == null && book != firstItem)
            {
                secondItem = book;
                startTimeSecond = Time.time;
                secondItemInitPos = secondItem.transform.localPosition;
                secondItemEndPos = secondItemInitPos;
                secondItemEndPos.y = secondItemEndPos.y + 1f;
                journeySecondItem = Vector3.Distance(secondItemInitPos, secondItemEndPos);
                launchSwitch = true;

                // Both books' SacristieBookComponent isOk flags are cleared when the swap begins.
                firstItem.GetComponent<SacristieBookComponent>().isOk = false;
                secondItem.GetComponent<SacristieBookComponent>().isOk = false;
            }
            else if (secondItem == book)
            {
                secondItem = null;
            }
        }
    }

}
