// Stand-in for Xam.Plugins.Forms.ImageCircle, which no registry here serves: an Image drawn as a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
