// Ids of the Android resources that the code names, kept as the Android build writes them.
namespace ALRENOR.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
    }
}
