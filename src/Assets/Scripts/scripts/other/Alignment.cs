/*
 * Declares three serializable enums, each a fixed set of named choices: six corner or edge-centre
 * alignments, six blend modes and three boolean operations.
 */
using System;
using UnityEngine;

//alignments
[System.Serializable]
public enum Alignment {TopLeft,TopRight, TopCenter,BottomLeft, BottomRight, BottomCenter};
[System.Serializable]
public enum BlendMode {Normal, Additive, Subtraction, Multiply, Subdivide, MaskAlpha}
[System.Serializable]
public enum BooleanOperation {Union, Intersection, Subtraction}
