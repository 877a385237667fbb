/*
 * Pairs a resolved CLR type with a flag marking primitive column types.
 */
using System;

namespace DataService.CommandResolver
{
    public class GeneratedTypeInfo
    {
        public Type Type { get; set; }
        public bool IsPrimitive { get; set; }
    }
}
