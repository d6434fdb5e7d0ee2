// Stands in for Unity's LayerMask and its layer names (the host names layers with Engine.NameLayer).
namespace UnityEngine
{
	/// <summary>
	/// Layers are named by a static 32-slot table that Reset fills with Unity's five built-in
	/// names.
	/// </summary>
	public struct LayerMask
	{
		internal static string[] names;

		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		internal static void Reset()
		{
			names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		static LayerMask()
		{
			Reset();
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
				{
					m |= 1 << layer;
				}
			}
			return m;
		}
	}
}
