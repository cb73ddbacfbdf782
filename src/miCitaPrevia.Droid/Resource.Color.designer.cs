#pragma warning disable 1591

namespace miCitaPrevia.Droid {
	/// <summary>
	///  Application and Android resource contract for the application.
	/// </summary>
	/// <remarks>
	///  This generated class contains references to project resources.
	/// </remarks>
	public partial class Resource {
		public partial class Color {
			static Color() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}
	}
}
