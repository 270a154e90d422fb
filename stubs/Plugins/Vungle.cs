// Stand-in for the Vungle ads plug-in's AdFinishedEventArgs (VungleAdsManager names the type, calls nothing on it).
public class AdFinishedEventArgs { }
