// What the editor's project settings and build settings would give the game: the build chosen, the layer table,
// the store's listing of products, and the data files under Resources.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class Project
	{
		public static readonly string[] UserLayers = { "BlueSide", "RedSide", "BlueStructures", "RedStructures", "Morto", "TriggerBlue", "TriggerRed", "GUI", "Obstaculo", "Ground", "Waypoints" };

		// Units meet everything that senses them (ranges, sensors, skill areas, lane waypoints); structures meet units
		// and ranges; nothing else meets.
		static void CollisionMatrix()
		{
			int[] units = { Layer("BlueSide"), Layer("RedSide") };
			int[] structures = { Layer("BlueStructures"), Layer("RedStructures") };
			// Layer 0 is in this list on purpose: the loop below takes only the first three
			// entries, so structures meet Default and the two trigger layers but not Waypoints.
			int[] sensors = { 0, Layer("TriggerBlue"), Layer("TriggerRed"), Layer("Waypoints") };
			// Every pair is switched off first, so only the pairs enabled below collide.
			for (int a = 0; a < 32; a++)
				for (int b = 0; b < 32; b++) Physics.IgnoreLayerCollision(a, b, true);
			foreach (int u in units)
			{
				foreach (int o in units) Physics.IgnoreLayerCollision(u, o, false);
				foreach (int o in structures) Physics.IgnoreLayerCollision(u, o, false);
				foreach (int o in sensors) Physics.IgnoreLayerCollision(u, o, false);
			}
			foreach (int s in structures)
				for (int i = 0; i < 3; i++) Physics.IgnoreLayerCollision(s, sensors[i], false);
		}

		static int Layer(string name) { return LayerMask.NameToLayer(name); }

		public static void Setup(string build)
		{
			// A null build gives FULL; a name that is not a VERSIONS member makes Enum.Parse
			// throw.
			Constants.VERSION = build == null ? Constants.VERSIONS.FULL : (Constants.VERSIONS)Enum.Parse(typeof(Constants.VERSIONS), build);
			// Must run before CollisionMatrix, which looks layers up by name. "BlueSide" becomes
			// layer 8 and "Waypoints" layer 18.
			for (int i = 0; i < UserLayers.Length; i++) LayerMask.Define(8 + i, UserLayers[i]);
			CollisionMatrix();
			IAP.listing.Clear();
			IAP.androidPurchasedItems.Clear();
			// Gold and cristal ids take their price from their last digit: "...3" gives (1 + 2) *
			// 2 = 6, so "$6.99"; every other id is "$4.99".
			foreach (string id in IAPManager.products) IAP.listing[id] = id.Contains("gold") || id.Contains("cristal") ? "$" + (1 + id[id.Length - 1] - '1') * 2 + ".99" : "$4.99";
			Assembly game = typeof(Constants).Assembly;
			foreach (string resource in game.GetManifestResourceNames())
			{
				// Each embedded resource is read only when asked for, and the asset is named after
				// the manifest name.
				Resources.Register(resource, () =>
				{
					using (StreamReader r = new StreamReader(game.GetManifestResourceStream(resource))) return new TextAsset(r.ReadToEnd()) { name = resource };
				});
			}
		}
	}
}
