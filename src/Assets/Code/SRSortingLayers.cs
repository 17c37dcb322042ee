using UnityEngine;

/// <summary>Generated from the project's sorting layers (those the code uses).</summary>
public static class SRSortingLayers {
  public static readonly SortingLayer Car = new SortingLayer(1, "Car");
}
