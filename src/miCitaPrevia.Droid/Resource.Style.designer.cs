#pragma warning disable 1591

namespace miCitaPrevia.Droid {
	
	
	/// <summary>Helper classes that define constants related to resource usage for compiled resources.</summary>
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
