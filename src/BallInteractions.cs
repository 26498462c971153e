/*
 * Keeps one InteractionObject per InteractionType in a static array sized to the enum's value
 * count minus NONE. Registering stores by enum value, and lookup returns null for NONE or any
 * out-of-range type.
 */
using System;
using RootMotion.FinalIK;

public static class BallInteractions
{
	public enum InteractionType
	{
		NONE = -1,
		CONTROL_BALL,
		PASS_SHORT,
	}

	public static void RegisterInteractionObject(InteractionType type, InteractionObject interaction)
	{
		interactions[(int)type] = interaction;
	}

	public static InteractionObject GetInteractionObject(InteractionType type)
	{
		if (type >= 0 && type < (InteractionType)interactions.Length)
		{
			return interactions[(int)type];
		}
		return null;
	}

	static InteractionObject[] interactions = new InteractionObject[Enum.GetValues(typeof(InteractionType)).Length-1];
}
