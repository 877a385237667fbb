/*
 * Static accessors that hand out the filter editor's icons from the Images class, one method per
 * image. They cover group logical operators, add and remove actions for conditions and groups, and
 * comparison operators. Each method only returns the matching Images property and keeps no state
 * of its own, so callers need no instance and every call goes straight to Images.
 */
#region

using System.Drawing;

#endregion

namespace GALROVEL.FilterEditor
{
    public class FilterIconHelper
    {
        /// <summary>
        /// Icons for a group's logical operator: And and Or, plus their negated forms.
        /// </summary>
        public static Image GetAndIcon()
        {
            return Images.And;
        }

        public static Image GetOrIcon()
        {
            return Images.Or;
        }

        public static Image GetNotAndIcon()
        {
            return Images.NotAnd;
        }

        public static Image GetNotOrIcon()
        {
            return Images.NotOr;
        }

        /// <summary>
        /// Icons for editing actions on the filter tree: adding a condition or a group, and
        /// removing one condition, all conditions or a group.
        /// </summary>
        public static Image GetAddConditionIcon()
        {
            return Images.AddCondition;
        }

        public static Image GetAddGroupIcon()
        {
            return Images.AddGroup;
        }

        public static Image GetRemoveConditionIcon()
        {
            return Images.RemoveCondition;
        }

        public static Image GetRemoveAllConditionIcon()
        {
            return Images.RemoveAllConditions;
        }

        public static Image GetRemoveGroupIcon()
        {
            return Images.RemoveGroup;
        }

        /// <summary>
        /// Two separate images for the add-condition action, one for a normal appearance and one
        /// for an active appearance, so a caller can swap between them.
        /// </summary>
        public static Image GetAddConditionNormalIcon()
        {
            return Images.AddConditionNormal;
        }

        public static Image GetAddConditionActiveIcon()
        {
            return Images.AddConditionActive;
        }

        /// <summary>
        /// Comparison operator icons, covering equality, ordering, blank checks and range tests.
        /// </summary>
        public static Image GetEqualIcon()
        {
            return Images.Equal;
        }

        public static Image GetNotEqualIcon()
        {
            return Images.NotEqual;
        }

        public static Image GetGreaterThanIcon()
        {
            return Images.GreaterThan;
        }

        public static Image GetGreaterThanOrEqualIcon()
        {
            return Images.GreaterThanOrEqual;
        }

        public static Image GetLessThanIcon()
        {
            return Images.LessThan;
        }

        public static Image GetLessThanOrEqualIcon()
        {
            return Images.LessThanOrEqual;
        }

        public static Image GetIsBlankIcon()
        {
            return Images.IsBlank;
        }

        public static Image GetIsNotBlankIcon()
        {
            return Images.IsNotBlank;
        }

        public static Image GetIsBetweenIcon()
        {
            return Images.IsBetween;
        }

        public static Image GetIsNotBetweenIcon()
        {
            return Images.IsNotBetween;
        }

        /// <summary>
        /// Set membership and text pattern operator icons, each returned as is from the like-named
        /// Images member.
        /// </summary>
        public static Image GetIsAnyOfIcon()
        {
            return Images.IsAnyOf;
        }

        public static Image GetIsNoneOfIcon()
        {
            return Images.IsNoneOf;
        }

        public static Image GetContainsIcon()
        {
            return Images.Contains;
        }

        public static Image GetDoseNotContainsIcon()
        {
            return Images.DoseNotContains;
        }

        public static Image GetBeginWithIcon()
        {
            return Images.BeginWith;
        }

        public static Image GetEndWithIcon()
        {
            return Images.EndWith;
        }

        public static Image GetIsLikeIcon()
        {
            return Images.IsLike;
        }

        public static Image GetIsNotLikeIcon()
        {
            return Images.IsNotLike;
        }
    }
}
