#pragma warning disable 1591

namespace TORBERA.Droid
{
	// Aapt生成的所有资源的类。 
	public partial class Resource
	{
		
		public partial class Style
		{
			static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            private Style()
            {
            }
        }
    }
}
#pragma warning restore 1591
