// Stand-in for Dreamteck Splines: a spline is the line through its points; its ObjectController
// spawns copies of its object evenly along it and places them again when the points are set again.
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
	public struct SplinePoint
	{
		public Vector3 position, normal;

		public SplinePoint(Vector3 position)
		{
			this.position = position;
			normal = new Vector3(0, 1, 0);
		}

		public void SetPosition(Vector3 value) => position = value;
	}

	public class SplineComputer : MonoBehaviour
	{
		public enum Space { World }
		SplinePoint[] points = new SplinePoint[0];

		public SplinePoint[] GetPoints(Space space) => (SplinePoint[])points.Clone();

		public void SetPoints(SplinePoint[] value, Space space)
		{
			points = (SplinePoint[])value.Clone();
			GetComponent<ObjectController>()?.Place();
		}
	}

	public class ObjectController : MonoBehaviour
	{
		public GameObject[] objects;
		readonly List<GameObject> spawned = new List<GameObject>();

		public int spawnCount
		{
			get => spawned.Count;
			set
			{
				while (spawned.Count < value)
				{
					var copy = Instantiate(objects[spawned.Count % objects.Length]);
					copy.transform.parent = transform;
					copy.SetActive(true);
					spawned.Add(copy);
				}
				Place();
			}
		}

		internal void Place()
		{
			var points = GetComponent<SplineComputer>().GetPoints(SplineComputer.Space.World);
			for (int i = 0; i < spawned.Count; i++)
			{
				float u = (i + 1f) * (points.Length - 1) / (spawned.Count + 1);
				spawned[i].transform.position = Vector3.Lerp(points[(int)u].position, points[(int)u + 1].position, u - (int)u);
			}
		}
	}
}
