/*
 * Holds saved progress (the recorded actions, a location string and the isVampire value) and reads
 * or writes it as one value per line. Read expects exactly the layout Write produces: a count,
 * then that many action numbers, then the location, then isVampire.
 */
using System;
using System.Collections.Generic;
using System.IO;
using _Core;

namespace _Game
{
	/// <summary>
	/// The state of the HalloweenScream game to save and load separately.
	/// </summary>
	public class HalloweenScreamStorage : IStorageUser
	{
		public List<Action> actions			= new List<Action>();
		public int isVampire				= 0;
		public string savegameLocation		= String.Empty;
		public bool done					= false;

		public void Read(StreamReader reader)
		{
			actions.Clear();
			string line;

			line = reader.ReadLine();
			// Convert.ToInt32 returns 0 for a null line at end of stream, which leaves actions
			// empty, but it throws on a non-numeric line.
			int count = Convert.ToInt32(line);
			while(count > 0)
			{
				--count;
				line = reader.ReadLine();
				// Actions are stored as their integer values, so a saved file depends on the
				// enum's numbering.
				actions.Add( (Action)Convert.ToInt32(line) );
			}

			savegameLocation = reader.ReadLine();

			line = reader.ReadLine();
			isVampire = Convert.ToInt32(line);

			// done becomes true after either a read or a write completes, and nothing here resets
			// it.
			done = true;
		}

		public void Write(StreamWriter writer)
		{
			writer.WriteLine(actions.Count);
			foreach(Action action in actions)
				writer.WriteLine((int)action);

			writer.WriteLine(savegameLocation);
			writer.WriteLine(isVampire);

			done = true;
		}
	}
}
