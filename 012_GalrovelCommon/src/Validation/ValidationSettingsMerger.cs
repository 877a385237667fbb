/*
 * Merges each type of one ValidationSettings into a target settings object by name. Types found in
 * both go through a TypeMerger built with the source settings, and types missing from the target
 * are added as returned by Copier.MakeCopy.
 */
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal class ValidationSettingsMerger
    {
        private readonly ValidationSettings source;

        public ValidationSettingsMerger(ValidationSettings source)
        {
            this.source = source;
        }

        public void MergeInto(ValidationSettings target)
        {
            foreach (var sourceType in source.Types)
            {
                var targetType = target.Types.Get(sourceType.Name);
                var hasFoundTarget = targetType != null;

                if (hasFoundTarget)
                {
                    var merger = new TypeMerger(source, sourceType);
                    merger.MergeInto(targetType);
                }
                else
                    target.Types.Add(Copier.MakeCopy(sourceType));
            }
        }
    }
}
