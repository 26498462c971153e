/*
 * After the first match day, the test picks a formation the club is not using and taps it in the
 * formations pop-up. It also swaps the last starter with the first outfield substitute on the
 * bench. It then checks the screen and a freshly loaded Team for both changes, and resets
 * formation and line-up so later tests in the shared game start from the stored side.
 */
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The tactics screen, opened from the side bar of a running career.
[Collection("started game")]
public class TacticsTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	const string Screen = "GameCanvas/tacticsScreen/";

	[Fact]
	public void AFormationFromThePopUpAndASubstituteSwappedIntoTheLineUpAreWhatTheNextMatchLoads()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		var tactics = game.ManagedClub[game.g_currUser].currentTactics;
		byte before = tactics.inst.formationid;
		// Formation 1 becomes 2 and any other becomes 1, so the choice always differs from the
		// current one.
		byte formation = (byte)(before == 1 ? 2 : 1);

		MatchDayTests.Tap("OverlayCanvas/SideBar/Tactics");
		int starter = tactics.lineUp[10];
		int sub = tactics.lineUp.Skip(Team.NUM_STARTERS).First(p => (Player.GetPosition(p) & (int)Player.Positions.GK) == 0);
		MatchDayTests.Tap(Screen + "FormationName");
		MatchDayTests.Tap(Modal + "TacticsFormationsModal(Clone)/BottomPanel/FormationOptions/FormationContent/ScrollView/FormationPanel/Formation " + formation);
		MatchDayTests.Tap(Modal + "TacticsFormationsModal(Clone)/BottomPanel/FormationOptions/Title/CloseBtn");
		MatchDayTests.Tap(Screen + "SubBench/Player" + sub + "/SwapBtn");
		MatchDayTests.Tap(Screen + "TacticPitch/Formation/Player" + starter + "/SwapBtn");

		Assert.Contains(Screen + "FormationName/Text = " + FormationData.GetName(formation), TestScreen.Dump());
		Assert.Contains(Screen + "TacticPitch/Formation/Player" + sub + "/Name", TestScreen.Dump());
		var team = new Team();
		Team.LoadTeam(team, 0, Game.GetCurrentUserClubID(), game.CurrentDate, false, 1, 1, 0, 0, 0);
		Assert.Equal(formation, team.formationid);
		Assert.Equal(sub, team.lineup[10]);
		// The swapped starter must now sit among the entries after the starters.
		Assert.Contains(starter, team.lineup.Skip(Team.NUM_STARTERS));

		tactics.inst.formationid = before;
		tactics.lineUp = null;
		Team.ReloadManagedSide();
	}
}
