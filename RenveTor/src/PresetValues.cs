using RenveTor;
using UnityEngine;

namespace NNScripts
{
	/// <summary>
	/// The presets of each model size and flight style, for the head and tail values of all three banks.
	/// </summary>
	public class PresetValues : SingletonComponentSelf<PresetValues>
	{
		// [AxonModelSize][AxonFlightStyle], in their orders: head agility, tail gain, tail agility.
		private static readonly int[][][] PRESETS = {
			new[] { new[] { 30, 34, 26 }, new[] { 50, 44, 46 }, new[] { 70, 54, 66 } },
			new[] { new[] { 25, 37, 23 }, new[] { 45, 47, 43 }, new[] { 65, 57, 63 } },
			new[] { new[] { 20, 40, 20 }, new[] { 40, 50, 40 }, new[] { 60, 60, 60 } }
		};

		public void Set (AxonModel.AxonModelSize modelSize, AxonModel.AxonFlightStyle flightStyle)
		{
			AxonModel axonModel = SingletonComponent<AppController>.instance.AxonModel;
			int[] preset = PRESETS[(int) modelSize][(int) flightStyle];
			axonModel.ModelSize = modelSize;
			axonModel.FlightStyle = flightStyle;
			axonModel.Bank1HeadAgility = axonModel.Bank2HeadAgility = axonModel.Bank3HeadAgility = preset[0];
			axonModel.Bank1TailGain = axonModel.Bank2TailGain = axonModel.Bank3TailGain = preset[1];
			axonModel.Bank1TailAgility = axonModel.Bank2TailAgility = axonModel.Bank3TailAgility = preset[2];
			PlayerPrefs.SetInt (PlayerPrefsConstants.FLIGHTSTYLE, (int) flightStyle);
		}
	}
}
