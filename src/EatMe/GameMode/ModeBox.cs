/*
 * Read-only description of one selectable game mode: its type and how many games must be played
 * before it unlocks.
 */
using System;

using Calleza.Enums;

namespace EatMe.GameMode
{
	public class ModeBox
	{
		// Public Properties
		public readonly GameType Type;
        public readonly Int32 RequiredNumberOfPlays;

		// Initialization
        public ModeBox (GameType type, Int32 numOfPlays)
		{
			this.Type = type;
            this.RequiredNumberOfPlays = numOfPlays;
		}
	}
}
