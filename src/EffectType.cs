/// <summary>Effects in the order of EffectManager.effectPrefabs.</summary>
public enum EffectType { Explode, ExplodeFirework, StarPopUp, Smoke, TNT }
