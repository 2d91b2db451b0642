public enum Market { Play, AppStore, Google }

public enum Ads { Chartboost, UnityAds }

public enum Location { MissionEnd }

public enum ControlType { Accelerometer, Buttons }

public enum GameMode { FreeRide }

public enum GameLevel { Bamboo }

/// <summary>
/// The first letter is the Left lane, the second the Right. F: traffic goes the player's way,
/// B: it comes towards the player.
/// </summary>
public enum GameDirection { FF, FB, BF, BB }

/// <summary>
/// Left is x &lt; 0, Right is x &gt; 0.
/// </summary>
public enum RoadLine { Left, Right }
