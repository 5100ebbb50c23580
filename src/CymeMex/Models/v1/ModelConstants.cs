/*
 * Holds game-wide counts and turn timings as static fields; they are neither const nor readonly,
 * so any code can reassign them.
 */
namespace CymeMex.Models.v1
{
	public static class ModelConstants
	{
		public static int NUM_CARDS_IN_FINITE_DECK = 24;
		public static int NUM_STARTING_CARDS = 5;
		public static int NUM_TOURNAMENT_STARTING_TOWERS = 2;
		public static int NUM_STARTING_VIKING_BEADS = 8;
		public static int NUM_TUTORIAL_LEVELS = 5;
		public static int LOW_DECK_PUBLIC_NOTIFICATION_NUMBER = 3;
		public static int TURN_TIME = 45;
		public static int END_TURN_TIME = 30;
		public static int MINI_TURN_TIME = 35;
	}
}
