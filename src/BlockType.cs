/// <summary>Block colour: a value k > 0 is the colour of Controller.themeMaterials[k - 1].</summary>
public enum BlockType { None = 0 }
