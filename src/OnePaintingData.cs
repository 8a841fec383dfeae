using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The painting the player made in stage eight: each part's slot index, place, turn and stacking
/// order.
/// </summary>
[Serializable]
public class OnePaintingData
{
    /// <summary> Eight turns in 45° steps, counter-clockwise from Right (0°). </summary>
    public enum Direction
    {
        Right,
        UpRight,
        Up,
        UpLeft,
        Left,
        DownLeft,
        Down,
        DownRight,
    }

    [Serializable]
    public class Part
    {
        public int index;
        public Vector3 localPosition;
        public Direction direciton;
        public int order;
    }

    public List<Part> partList = new List<Part>();
}
