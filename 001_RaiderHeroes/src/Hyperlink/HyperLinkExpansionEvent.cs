/*
 * Data for one rule: a type number, a pattern string, a check over a list of strings, and a
 * rewrite format.
 */
namespace Hyperlink
{
    using System;
    using System.Collections.Generic;

    public class HyperLinkExpansionEvent
    {
        public int type;
        public string RegPattern;
        public Func<List<string>, bool> CheckFunc;
        public string rewriteFormat;
    }
}
