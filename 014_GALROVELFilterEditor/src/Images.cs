// Stand-in for the editor's image resources, which did not come with the code: every image is a
// blank 13 x 13 placeholder.
using System.Drawing;

namespace GALROVEL.FilterEditor
{
    internal class Images
    {
        private static Bitmap Blank()
        {
            return new Bitmap(13, 13);
        }

        internal static Bitmap Accept { get { return Blank(); } }
        internal static Bitmap AddCondition { get { return Blank(); } }
        internal static Bitmap AddConditionActive { get { return Blank(); } }
        internal static Bitmap AddConditionNormal { get { return Blank(); } }
        internal static Bitmap AddGroup { get { return Blank(); } }
        internal static Bitmap And { get { return Blank(); } }
        internal static Bitmap BeginWith { get { return Blank(); } }
        internal static Bitmap Contains { get { return Blank(); } }
        internal static Bitmap DoseNotContains { get { return Blank(); } }
        internal static Bitmap EndWith { get { return Blank(); } }
        internal static Bitmap Equal { get { return Blank(); } }
        internal static Bitmap GreaterThan { get { return Blank(); } }
        internal static Bitmap GreaterThanOrEqual { get { return Blank(); } }
        internal static Bitmap IsAnyOf { get { return Blank(); } }
        internal static Bitmap IsBetween { get { return Blank(); } }
        internal static Bitmap IsBlank { get { return Blank(); } }
        internal static Bitmap IsLike { get { return Blank(); } }
        internal static Bitmap IsNoneOf { get { return Blank(); } }
        internal static Bitmap IsNotBetween { get { return Blank(); } }
        internal static Bitmap IsNotBlank { get { return Blank(); } }
        internal static Bitmap IsNotLike { get { return Blank(); } }
        internal static Bitmap LessThan { get { return Blank(); } }
        internal static Bitmap LessThanOrEqual { get { return Blank(); } }
        internal static Bitmap NotAnd { get { return Blank(); } }
        internal static Bitmap NotEqual { get { return Blank(); } }
        internal static Bitmap NotOr { get { return Blank(); } }
        internal static Bitmap Or { get { return Blank(); } }
        internal static Bitmap RemoveAllConditions { get { return Blank(); } }
        internal static Bitmap RemoveCondition { get { return Blank(); } }
        internal static Bitmap RemoveConditionActive { get { return Blank(); } }
        internal static Bitmap RemoveConditionNormal { get { return Blank(); } }
        internal static Bitmap RemoveGroup { get { return Blank(); } }
    }
}
