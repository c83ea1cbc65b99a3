/// <summary>
/// Difficulty of a computer player. None marks a human. The levels count from 0 because menus cast
/// their 0-based difficulty index straight to this enum (arcade ladder, garage test run, and the
/// custom game's control index minus one, where Human gives -1).
/// </summary>
public enum ComputerLevel
{
	None = -1,
	Easy = 0,
	Normal,
	Hard
}

/// <summary>
/// What kind of match the session runs; it decides where the game returns after the match.
/// </summary>
public enum GameType
{
	CustomGame,
	Arcade,
	TestRun,
	Spectator,
	Story,
	Attract
}

public enum GameMode
{
	Elimination
}

public enum MultiplayerType
{
	Solo,
	SingleplayerSinglemech,
	MultiplayerSplitScreen
}

/// <summary>
/// How two human players share the screen: one above the other, or side by side.
/// </summary>
public enum SplitScreenType
{
	Horizontal,
	Vertical
}
