/// <summary>Play modes; the order indexes Controller's per-mode arrays.</summary>
public enum GameMode { normal, hardest, challenge, halloween, ocean, christmas }
