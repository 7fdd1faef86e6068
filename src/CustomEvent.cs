/// <summary>Analytics events of the social offers.</summary>
public enum CustomEvent { Share, AppInvite, ToFanPage, ShareSuccess, InviteSuccess, LikedFanPage }
