/*
 * Builds a random, steadily descending track on a Dreamteck spline of pointsMax points. It also
 * runs a pool of maxScore score walls, which are activated ten at a time as the sphere nears the
 * last active one. Start keeps the spline's first three authored points and fills every later slot
 * with random segments, then writes them back. reset regenerates from slot 3 and shows only the
 * first ten walls again. Each segment places every new point relative to the one before it,
 * lowering it by depth. Each point also gets a normal that tilts the road surface.
 */
using UnityEngine;
using Dreamteck.Splines;

public class MySplineControl : MonoBehaviour
{
    public static MySplineControl instance;
    public GameObject sphere,wall;
    private SplineComputer splineComputer;
    private SplinePoint[] pointsglobal, scoreWalls;
    public GameObject[] wallQuads;
    private ObjectController objectController;
    /// <summary>
    /// Every generated point sits 2 lower than the one before it. Example: the 797 points after
    /// slot 3 drop 1594 in total.
    /// </summary>
    private int depth = -2;
    /// <summary>
    /// Next slot to fill; the first three slots hold the authored start of the track.
    /// </summary>
    private int pointcounter = 3;
    private int pointsMax = 800;
    /// <summary>
    /// Index of the next wall to activate; stays 0 until initScoreWalls runs, which holds
    /// FixedUpdate back.
    /// </summary>
    private int wallIndexCounter=0;
    public int maxScore = 450;

    void Awake()
    {
         // Allocated in Awake so ScoreWallScript.Start can store each wall into its slot.
         wallQuads = new GameObject[maxScore];
    }
    private void Start()
    {
        instance = this;
        splineComputer = GetComponent<SplineComputer>();
        SplinePoint[] points = splineComputer.GetPoints(SplineComputer.Space.World);
        pointsglobal = new SplinePoint[pointsMax];
        points.CopyTo(pointsglobal, 0);
        // Overwrites slot 3 onward, so any authored points beyond the first three are discarded.
        for (int i = 3; i < pointsMax; i++)
        {
            pointsglobal[i] = new SplinePoint(new Vector3(0, 0, 0));
        }
        while (pointcounter < pointsMax)
        {
            addSomethingRandom();
        }
        splineComputer.SetPoints(pointsglobal, SplineComputer.Space.World);
        objectController = GetComponent<ObjectController>();
        // Asks for maxScore spawned objects, one per wallQuads slot.
        objectController.spawnCount = maxScore;
        
    }

    public void initScoreWalls()
    {
        for (int i = 0; i < maxScore; i++)
        {
            if (i < 10)
            {
                wallQuads[i].SetActive(true);
            }
            else
            {
                wallQuads[i].SetActive(false);
            }
        }
        // Walls 0 to 9 are visible, so the next batch starts at 10.
        wallIndexCounter = 10;
    }

   void addExtraWalls()
    {
        // Clamped to maxScore. Example: with the counter at 440, walls 440 to 449 turn on; at 450
        // the range is empty.
        int end = Mathf.Min(wallIndexCounter + 10, maxScore);
        for (int i = wallIndexCounter; i < end; i++)
        {            
            wallQuads[i].SetActive(true);
            wallIndexCounter++;
        }
    }

    void FixedUpdate()
    {
        if (wallIndexCounter > 0)
        {
            // Measures to the last active wall; once the sphere is within 10 units, the next ten
            // are shown ahead of it.
            var dist = Mathf.Abs(Vector3.Distance(sphere.transform.position, wallQuads[wallIndexCounter - 1].transform.position));
            if (dist < 10f)
            {
                addExtraWalls();
            }
        }
    }

    public void reset()
    {        
        pointcounter = 3;
        while (pointcounter < pointsMax)
        {
            addSomethingRandom();
        }
        splineComputer.SetPoints(pointsglobal, SplineComputer.Space.World);
        initScoreWalls();
    }

    void addSomethingRandom()
    {
        // The integer overload excludes the upper bound, so each of the six segment kinds has an
        // equal chance.
        int rand = Random.Range(0, 6);
        if (rand == 0)
        {
            addLeftTurn();
        }
        else if (rand == 1)
        {
            addRightTurn();
        }
        else if (rand == 2)
        {
            addLittleTurn(1);
        }
        else if (rand == 3)
        {
            addLittleTurn(-1);
        }
        else if (rand == 4)
        {
            addTwist(1);
        }
        else if (rand == 5)
        {
            addTwist(-1);
        }
    }

    /// <summary>
    /// Adds three points, each advancing 5 in x, that swing sideways by type*4 and then back, for a
    /// net sideways shift of 0. Example: for type 1 from the origin, the points are (5,-2,0),
    /// (10,-4,4) and (15,-6,0). Normals bank toward the swing and then level out.
    /// </summary>
    void addLittleTurn(int type)
    {
        int rad = 5;
        int currentIndex = pointcounter;
        for (int i = 0; i < 3; i++)
        {
            Vector3 move;
            if (i == 0)
            {
                move = new Vector3(rad, depth, 0);
            }
            else if (i == 1)
            {
                move = new Vector3(rad, depth, type * 4);
            }
            else
            {
                move = new Vector3(rad, depth, -type * 4);
            }
            // Reads the previous slot, which is the last point of the prior segment when i is 0.
            pointsglobal[currentIndex + i].SetPosition(pointsglobal[currentIndex - 1 + i].position + move);
            if (i == 0)
                pointsglobal[currentIndex + i].normal = new Vector3(0, 1f, 0.3f * type);
            else if (i == 1)
                pointsglobal[currentIndex + i].normal = new Vector3(0, 1f, -0.3f * type);
            else
                pointsglobal[currentIndex + i].normal = new Vector3(0, 1f, 0f);
            pointcounter++;
            // Stopping at pointsMax keeps every segment inside the array, even if it ends part-way
            // through.
            if (pointcounter >= pointsMax)
                break;
        }
    }

    /// <summary>
    /// Adds a four-point loop sized by rad, from 6 to 9. Example: rad 6 from the origin gives
    /// (6,-2,0), (7,-4,6), (1,-6,6) and (2,-8,0), a net advance of 2 in x.
    /// </summary>
    void addLeftTurn()
    {
        int rad = Random.Range(6, 10);
        int currentIndex = pointcounter;
        for (int i = 0; i < 4; i++)
        {
            Vector3 move;
            if (i == 0)
            {
                move = new Vector3(rad, depth, 0);
            }
            else if (i == 1)
            {
                move = new Vector3(1, depth, rad);
            }
            else if (i == 2)
            {
                move = new Vector3(-rad, depth, 0);
            }
            else
            {
                move = new Vector3(1, depth, -rad);
            }
            pointsglobal[currentIndex + i].SetPosition(pointsglobal[currentIndex - 1 + i].position + move);
            if (i == 0)
                pointsglobal[currentIndex + i].normal = new Vector3(-0.2f, 0.8f, 0.3f);
            if (i == 1)
                pointsglobal[currentIndex + i].normal = new Vector3(-0.2f, 0.8f, -0.3f);
            if (i == 2)
                pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, -0.3f);
            if (i == 3)
                pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, 0.3f);
            pointcounter++;
            if (pointcounter >= pointsMax)
                break;
        }
    }

    /// <summary>
    /// Mirrors the left turn toward negative z with no x step on the sideways legs. Example: rad 7
    /// gives (7,-2,0), (7,-4,-7), (0,-6,-7) and (0,-8,0), coming back to the same x and z 8 lower.
    /// </summary>
    void addRightTurn()
    {
        int rad = Random.Range(6, 10);
        int currentIndex = pointcounter;
        for (int i = 0; i < 4; i++)
        {
            Vector3 move;
            if (i == 0)
            {
                move = new Vector3(rad, depth, 0);
            }
            else if (i == 1)
            {
                move = new Vector3(0, depth, -rad);
            }
            else if (i == 2)
            {
                move = new Vector3(-rad, depth, 0);
            }
            else
            {
                move = new Vector3(0, depth, rad);
            }
            pointsglobal[currentIndex + i].SetPosition(pointsglobal[currentIndex - 1 + i].position + move);
            if (i == 0)
                pointsglobal[currentIndex + i].normal = new Vector3(-0.1f, 0.8f, -0.3f);
            if (i == 1)
                pointsglobal[currentIndex + i].normal = new Vector3(-0.1f, 0.8f, 0.3f);
            if (i == 2)
                pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, 0.3f);
            if (i == 3)
                pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, -0.3f);
            pointcounter++;
            if (pointcounter >= pointsMax)
                break;
        }
    }

    /// <summary>
    /// Adds a fixed-size loop: 6 forward, 6 sideways, 5 back, then 6 sideways again, for a net
    /// advance of 1 in x. Side 1 goes toward negative z and reuses the right-turn normals; side -1
    /// reuses the left-turn normals.
    /// </summary>
    void addTwist(int side)
    {
        int currentIndex = pointcounter;
        for (int i = 0; i < 4; i++)
        {
            Vector3 move;
            if (i == 0)
            {
                move = new Vector3(6, depth, 0);
            }
            else if (i == 1)
            {
                move = new Vector3(0, depth, -6 * side);
            }
            else if (i == 2)
            {
                move = new Vector3(-5f, depth, 0);
            }
            else
            {
                move = new Vector3(0, depth, 6 * side);
            }
            pointsglobal[currentIndex + i].SetPosition(pointsglobal[currentIndex - 1 + i].position + move);
            if (side == 1)
            {
                if (i == 0)
                    pointsglobal[currentIndex + i].normal = new Vector3(-0.1f, 0.8f, -0.3f);
                if (i == 1)
                    pointsglobal[currentIndex + i].normal = new Vector3(-0.1f, 0.8f, 0.3f);
                if (i == 2)
                    pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, 0.3f);
                if (i == 3)
                    pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, -0.3f);
            }
            else
            {
                if (i == 0)
                    pointsglobal[currentIndex + i].normal = new Vector3(-0.2f, 0.8f, 0.3f);
                if (i == 1)
                    pointsglobal[currentIndex + i].normal = new Vector3(-0.2f, 0.8f, -0.3f);
                if (i == 2)
                    pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, -0.3f);
                if (i == 3)
                    pointsglobal[currentIndex + i].normal = new Vector3(0.1f, 0.8f, 0.3f);
            }
            pointcounter++;
            if (pointcounter >= pointsMax)
                break;
        }
    }
}
