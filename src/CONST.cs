namespace cyberio
{
	// Engine constants and the engine state codes (match.engineState / nextEngineState).
	// A set piece runs as a chain of states, one engine step each, e.g. corner 110 -> 72 -> 204 -> 9.
	// The single-digit states are the moment the restart kick is taken; the result of that kick
	// (pass, cross, shot ...) gives the state after it.
	public static class CONST
	{
		// no state / no action / no shoot-out direction
		public const int NONE = 0;

		// deadball taker result (cDeadballPlayerNum.state): the taker already has the ball
		public const int NEW_PLAYER = 1;

		// move modes for cPlayer.move / appendRun (0 = put in place at once)
		public const int RUNNING = 1;
		public const int WALKING = 2;

		// attacking styles (cInstructions.attackingstyle)
		public const int AS_DEFENDMIDDLE = 1;	// through the middle, short
		public const int AS_ATTACK = 2;			// both flanks
		public const int AS_DEFENDLEFT = 3;		// left flank
		public const int AS_DEFENDRIGHT = 4;	// right flank
		public const int AS_CONTROLMID = 5;		// middle

		// passing styles (cInstructions.passingstyleid)
		public const int PS_DEFENSIVE = 1;		// grounded
		public const int PS_CONTROL = 2;		// mixed
		public const int PS_ATTACK = 3;			// 45 degrees up
		public const int PS_VERYATTACK = 4;		// aerial

		// open play (processPlayerInControl); also kEngineState
		public const int POSSESSION_1 = 1;		// a player has the ball (offside result: info type "offside")
		public const int RESTART_KICK_13 = 13;	// the ball is in play from a restart
		public const int SAVE_COMP_62 = 62;		// the keeper is making a save

		// kick-off (processKickOff)
		public const int TEAM_TALK_101 = 101;	// players go to kick-off positions
		public const int TEAM_TALK_6 = 6;		// kick-off taken

		// throw-in (processThrowIn)
		public const int THROW_IN_107 = 107;	// ball out over the touchline: taker goes to the ball
		public const int THROW_IN_102 = 102;	// taker at the line, others take positions
		public const int THROW_IN_7 = 7;		// throw taken

		// goal kick (processGoalKick)
		public const int GOAL_KICK_103 = 103;	// ball out over the goal line off an attacker: keeper chosen
		public const int GOAL_KICK_108 = 108;	// ball returned to the goal area
		public const int GOAL_KICK_68 = 68;		// goal kick (routed, not produced by the team code)
		public const int GOAL_KICK_69 = 69;		// ball placed, keeper to his run-up spot
		public const int GOAL_KICK_70 = 70;		// run-up
		public const int GOAL_KICK_8 = 8;		// goal kick taken

		// keeper kick (processKeeperKick)
		public const int KEEPER_KICK_60 = 60;	// keeper has the ball in his hands: walks out with it
		public const int KEEPER_KICK_61 = 61;	// ball down: keeper runs on with it
		public const int KEEPER_KICK_71 = 71;	// keeper kick (routed, not produced by the team code)
		public const int KEEPER_KICK_74 = 74;	// keeper plays the ball ahead of him
		public const int KEEPER_KICK_12 = 12;	// keeper kick taken

		// corner (processCornerKick)
		public const int CORNER_104 = 104;		// ball out off a defender and still rolling: taker fetches it
		public const int CORNER_110 = 110;		// corner awarded: taker to the flag
		public const int CORNER_72 = 72;		// players take corner positions
		public const int CORNER_73 = 73;		// corner (routed, not produced by the team code)
		public const int CORNER_204 = 204;		// last positioning
		public const int CORNER_9 = 9;			// corner taken

		// free kick (processFreeKick)
		public const int FREE_KICK_205 = 205;	// foul given: info foulPos, fkType direct|indirect|wide
		public const int FREE_KICK_206 = 206;	// wall and positions
		public const int FREE_KICK_66 = 66;		// taker to the ball
		public const int FREE_KICK_65 = 65;		// run-up
		public const int FREE_KICK_67 = 67;		// free kick (routed, not produced by the team code)
		public const int FREE_KICK_10 = 10;		// free kick taken

		// penalty (processPenalty)
		public const int PENALTY_106 = 106;		// penalty given
		public const int PENALTY_112 = 112;		// players leave the area, keeper to the line
		public const int PENALTY_63 = 63;		// taker to the spot
		public const int PENALTY_64 = 64;		// run-up
		public const int PENALTY_11 = 11;		// penalty taken

		// line-up (processLineup)
		public const int LINEUP_250 = 250;		// teams walk out of the tunnel
		public const int LINEUP_251 = 251;		// handshakes
		public const int LINEUP_252 = 252;		// to kick-off positions, then TEAM_TALK_101

		// cards (processCard; info cardState holds the card, then the foul restart foulEs)
		public const int CARD_301 = 301;		// yellow card
		public const int CARD_302 = 302;		// red card (then SENDING_OFF_303)
		public const int SENDING_OFF_303 = 303;	// sent-off player walks off (processSendingOff)
		public const int CARD_305 = 305;		// referee shows the card (next: cardState)
		public const int CARD_306 = 306;		// no booking: play restarts at kickState
		public const int CARD_307 = 307;		// second yellow (then SENDING_OFF_303)

		// injury (processInjury; resumes at info foulEs)
		public const int INJURY_401 = 401;		// player down (next 402 if he needs the physio, else 405)
		public const int INJURY_402 = 402;		// physio runs to the player
		public const int INJURY_403 = 403;		// treatment (next 404 if he needs the medics, else 407)
		public const int INJURY_404 = 404;		// medics: the player must go off (then 406)
		public const int INJURY_405 = 405;		// no treatment needed: the player gets up
		public const int INJURY_406 = 406;		// the player leaves with the physio
		public const int INJURY_407 = 407;		// treated: the physio leaves, the player gets up

		// substitutions and instructions (processInstructions)
		public const int INSTRUCTIONS_500 = 500;	// instructions pending at a stoppage
		public const int INSTRUCTIONS_502 = 502;	// doing instructions
		public const int INSTRUCTIONS_503 = 503;	// instructions done: other team's queue, then preInstEs
		public const int INSTRUCTIONS_504 = 504;	// pending substitution walk
		public const int INSTRUCTIONS_505 = 505;	// pending swap
		public const int INSTRUCTIONS_506 = 506;	// pending swap
		public const int INSTRUCTIONS_507 = 507;	// pending swap (second)
		public const int INSTRUCTIONS_508 = 508;	// pending formation change
		public const int INSTRUCTIONS_509 = 509;	// instructions finished

		// engine core states (cMatch)
		public const int KICK_OFF_RESET_212 = 212;	// players put back to kick-off positions (after a goal, before a period)
		public const int SHOOTOUT_600 = 600;	// penalty shoot-out
		public const int SHOOTOUT_601 = 601;	// shoot-out: next kick
		public const int SHOOTOUT_602 = 602;	// shoot-out: kick over
		public const int GOAL_700 = 700;		// goal scored: celebration, then KICK_OFF_RESET_212
		public const int PERIOD_END_701 = 701;	// end of a period (half time, end of extra-time half)
		public const int FULL_TIME_702 = 702;	// match over
		public const int PERIOD_BREAK_703 = 703;	// break between periods: change ends, half-time changes
	}
}
