/*
 * Holds one static flag per game mode, shared by all code and never set inside this class.
 */
using UnityEngine;

public class gameMode {

	public static bool playingCaptureTheFlag;
	public static bool playingHideNSeek;
	public static bool playingDeathmatch;
	public static bool playingTournament;
	public static bool playingTeamDeathmatch;
	public static bool playingDefusion;
	public static bool playingSurvivalMode;

}
