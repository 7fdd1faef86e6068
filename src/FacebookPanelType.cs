/// <summary>Social offers; the values index FacebookPanel.panels.</summary>
public enum FacebookPanelType { None, Share, Invite, Fanpage }
