using UnityEngine;
using Dreamteck.Splines;

public class SphereScript : MonoBehaviour
{
    public static SphereScript instance;
    public GameObject spline;
    public float speedFactor;
    public float speed = 10f, steer = 5f, drift = 2f, roadWidth = 2f;
    private float progress, side, lastProgress;
    private int nextWall;

    void Awake()
    {
        instance = this;
    }

    // Rolls along the road's points; the banking of the points drifts it sideways, Mouse X steers.
    void FixedUpdate()
    {
        if (GetComponent<Rigidbody>().isKinematic)
            return;
        SplinePoint[] points = spline.GetComponent<SplineComputer>().GetPoints(SplineComputer.Space.World);
        int i = (int)progress;
        if (i >= points.Length - 1 || Mathf.Abs(side) > roadWidth)
        {
            GameManager.instance.playerDead();
            return;
        }
        progress += speed * (1 + speedFactor) * Time.deltaTime / Vector3.Distance(points[i].position, points[i + 1].position);
        side += (Vector3.Dot(points[i].normal, Right(points, i)) * drift + Input.GetAxis("Mouse X") * steer) * Time.deltaTime;
        Vector3 center = Place(points);
        GameObject[] walls = MySplineControl.instance.wallQuads;
        if (nextWall < walls.Length && Vector3.Distance(center, walls[nextWall].transform.position) < 1f)
        {
            nextWall++;
            lastProgress = progress;
            GameManager.instance.setScore(nextWall);
        }
    }

    // Puts the ball at its place on the road; returns the middle of the road there.
    Vector3 Place(SplinePoint[] points)
    {
        int i = Mathf.Min((int)progress, points.Length - 2);
        Vector3 center = Vector3.Lerp(points[i].position, points[i + 1].position, progress - i);
        transform.position = center + Right(points, i) * side;
        return center;
    }

    // The road's sideways direction, to the right, on the piece from point i.
    static Vector3 Right(SplinePoint[] points, int i)
    {
        Vector3 dir = points[i + 1].position - points[i].position;
        return new Vector3(dir.z, 0, -dir.x).normalized;
    }

    public void moveLastPos()
    {
        progress = lastProgress;
        side = 0;
        Place(spline.GetComponent<SplineComputer>().GetPoints(SplineComputer.Space.World));
    }

    // true: back at the road's start; false: alive where it is.
    public void goAlive(bool toStart)
    {
        if (toStart)
        {
            lastProgress = nextWall = 0;
            moveLastPos();
        }
    }
}
