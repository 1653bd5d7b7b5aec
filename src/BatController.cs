/*
 * Flies a bat across the screen in repeated passes, using the delay, spawn zone and speed fields
 * of its base class. Update counts down a random delay between timerMin and timerMax. InitMove
 * then picks a start and an end point, and Move lerps between them as timer rises from 0 to 1. At
 * 1 the bat is parked at x 50 and a new delay begins.
 */
using UnityEngine;

public class BatController : LeavesController {
    public Vector2 YRange;
    
    private int direction;
    private float xFinal;
    private float yFinal;
    private Vector3 initPos;
    private Vector3 endPos;
    private float timer;

    void Start() {
        this.animator = GetComponent<Animator>();
        this.anim = "bat_3,100";
        globalDelay = timerMin + (Random.value * (timerMax - timerMin));
    }

    void Update() {
        if (globalDelay > 0) {
            globalDelay -= Time.deltaTime;
        } else if(!init) {
            InitMove();
        } else {
            if (timer < 1) {
                Move();
            } else {
                init = false;
                pos.x = 50;
                transform.position = pos;
                globalDelay = timerMin + (Random.value * (timerMax - timerMin));
            }
            
        }
    }

    protected override void InitMove()
    {
        init = true;
        Vector3 posMove = transform.position;
        float rand = Random.Range(0, 1f);
        // A coin flip picks the direction: zoneSpawn[0] holds the two x bounds in its x and y, and
        // the bat starts at one and ends at the other.
        if(rand > 0.5f)
        {
            posMove.x = zoneSpawn[0].x;
            xFinal = zoneSpawn[0].y;
        }
        else
        {
            posMove.x = zoneSpawn[0].y;
            xFinal = zoneSpawn[0].x;
        }
            
        yFinal = Random.Range(YRange.x, YRange.y);
        posMove.y = Random.Range(YRange.x, YRange.y);
        transform.position = posMove;

        animator.SetTrigger("go");
        initPos = posMove;
        endPos = new Vector3(xFinal, yFinal);
        timer = 0;
    }
    protected override void Move()
    {
        // speed is the lerp fraction per second, so a speed of 0.5 makes a pass last two seconds.
        timer += speed * Time.deltaTime;
        transform.position = Vector3.Lerp(initPos, endPos, timer);
    }
}
