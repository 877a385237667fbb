using System.Runtime.CompilerServices;

// 014 uses LocalizationRes; 018 uses ConditionXmlHelper and TypeHelper.
[assembly: InternalsVisibleTo("GALROVEL.FilterEditor")]
[assembly: InternalsVisibleTo("SearchLib")]
