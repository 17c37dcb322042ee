using TypeSafe;

/// <summary>Generated from the project's layers (those the code uses).</summary>
public static class SRLayers {
  public static readonly Layer UI = new Layer(5, "UI");
  public static readonly Layer Enemy = new Layer(8, "Enemy");
  public static readonly Layer Enemy_Wheel = new Layer(9, "Enemy_Wheel");
}
