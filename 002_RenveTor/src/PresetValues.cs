using RenveTor;
using UnityEngine;

namespace NNScripts
{
	/// <summary>
	/// The presets of each flight style, applied to the head and tail values of all three banks.
	/// </summary>
	public class PresetValues : SingletonComponentSelf<PresetValues>
	{
		// One row per AxonFlightStyle, in its order: head agility, tail gain, tail agility.
		private static readonly int[][] PRESETS = {
			new int[] { 20, 40, 20 },
			new int[] { 40, 50, 40 },
			new int[] { 60, 60, 60 }
		};

		public void Set (AxonModel.AxonModelSize modelSize, AxonModel.AxonFlightStyle flightStyle)
		{
			AxonModel axonModel = SingletonComponent<AppController>.instance.AxonModel;
			int[] preset = PRESETS[(int) flightStyle];
			axonModel.ModelSize = modelSize;
			axonModel.FlightStyle = flightStyle;
			axonModel.Bank1HeadAgility = axonModel.Bank2HeadAgility = axonModel.Bank3HeadAgility = preset[0];
			axonModel.Bank1TailGain = axonModel.Bank2TailGain = axonModel.Bank3TailGain = preset[1];
			axonModel.Bank1TailAgility = axonModel.Bank2TailAgility = axonModel.Bank3TailAgility = preset[2];
			PlayerPrefs.SetInt (PlayerPrefsConstants.FLIGHTSTYLE, (int) flightStyle);
		}
	}
}
