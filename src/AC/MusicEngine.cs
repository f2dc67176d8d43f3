/*
 * The game's music channels: a SoundtrackEngine whose channel limit, asset bundle path (under the
 * streaming assets folder) and music storages are set on the component.
 */
using System.Collections.Generic;
namespace AC
{
	public class MusicEngine : SoundtrackEngine
	{
		//---------------------------------------------//
		//-----------Serialized variables--------------//
		//---------------------------------------------//
		public int ChannelLimit;
		public string BundlePath;
		public List<MusicStorage> MusicStorages = new List<MusicStorage>();
		//---------------------------------------------//
		//------------Properties and abstracts---------//
		//---------------------------------------------//
		protected override int MaxChannels => ChannelLimit;
		protected override string AssetBundlePath => BundlePath;
		protected override List<MusicStorage> Storages => MusicStorages;
	}
}
