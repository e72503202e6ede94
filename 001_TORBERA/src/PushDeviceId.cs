/*
 * Defines two tiny containers, each holding a single string property.
 */
namespace TORBERA
{
    public class Data
    {
        public string foo { get; set; }
    }

    public class Contents
    {
        public string en { get; set; }
    }

}
