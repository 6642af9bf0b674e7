/*
 * Holds the spline list and exposes the most recently awakened instance through a static field.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathScript : MonoBehaviour
{
    public List<Spline> Interfaces;
    public bool AddSpline;
    public bool AddSplineItem;

    public static PathScript Instance;

    void Awake()
    {
        Instance = this;
    }
}
