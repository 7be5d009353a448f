/*
 * Pairs a numeric group ID with a display name, and ToString returns that name.
 */
using GalaSoft.MvvmLight;
namespace RalmeLio
{
    public class CMGroup: ViewModelBase
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public override string ToString()
        {
            return GroupName;
        }
    }
}
