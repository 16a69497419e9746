using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
	/// <summary>
	/// This is a collection of game levels.
	/// </summary>
	public class LevelCollection
	{
		#region Properties

		/// <summary>
		/// Stores the names of the content assets.
		/// </summary>
		private string[] assetNames;
		/// <summary>
		/// Index i here matches index i in LevelNames; both arrays are held as given, not copied.
		/// </summary>
		public string[] AssetNames { get { return assetNames; } }

		/// <summary>
		/// Stores the names of the respective levels.
		/// </summary>
		private string[] levelNames;
		public string[] LevelNames { get { return levelNames; } }

		#endregion Properties

		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="LevelCollection"/> class.
		/// </summary>
		/// <param name="assetNames">The names of the content assets.</param>
		/// <param name="levelNames">The respective names of the levels, in parallel with the assets.</param>
		public LevelCollection(string[] assetNames, string[] levelNames)
		{
			// No length check is made, so callers must pass arrays of equal length.
			this.assetNames = assetNames;
			this.levelNames = levelNames;
		}

		#endregion Initialization
	}
}
