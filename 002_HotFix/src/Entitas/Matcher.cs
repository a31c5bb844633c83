/*
 * Caches matchers per entity type so that equal index sets share one instance. AllOf and AnyOf
 * each keep their own table, keyed by an integer code computed from the sorted indices. A lookup
 * probes the table upward from that code and returns a stored matcher whose indices equal the
 * request; otherwise it stores a new matcher in the first free slot. The matchers test an entity
 * against their indices through the entity's own component checks.
 */
using System;
using System.Collections.Generic;

namespace Entitas
{
    public static class Matcher<TEntity> where TEntity : Entity
    {
        static readonly Dictionary<int, IMatcher<TEntity>> _allOfMatchers = new Dictionary<int, IMatcher<TEntity>>();
        static readonly Dictionary<int, IMatcher<TEntity>> _anyOfMatchers = new Dictionary<int, IMatcher<TEntity>>();

        public static IMatcher<TEntity> AllOf(params int[] indices)
        {
            // Sorting makes the argument order irrelevant to both the code and HasIndices. When
            // the caller passes an array directly, it is sorted in place and the new matcher keeps
            // that same array.
            Array.Sort(indices);
            var _uniqueCode = GetUniqueCode(indices);
            IMatcher<TEntity> matcher;
            // Different index sets can produce the same code, so a hit is reused only when its
            // indices match. Otherwise the code is bumped by one and probed again until a free
            // slot is found.
            while (_allOfMatchers.TryGetValue(_uniqueCode, out matcher))
            {
                if (HasIndices(matcher, indices))
                {
                    return matcher;
                }
                _uniqueCode++;
            }

            matcher = new AllOfMatcher<TEntity>(indices);
            _allOfMatchers.Add(_uniqueCode, matcher);

            return matcher;
        }

        public static IMatcher<TEntity> AnyOf(params int[] indices)
        {
            Array.Sort(indices);
            var _uniqueCode = GetUniqueCode(indices);
            IMatcher<TEntity> matcher;
            while (_anyOfMatchers.TryGetValue(_uniqueCode, out matcher))
            {
                if (HasIndices(matcher, indices))
                {
                    return matcher;
                }
                _uniqueCode++;
            }

            matcher = new AnyOfMatcher<TEntity>(indices);
            _anyOfMatchers.Add(_uniqueCode, matcher);
            return matcher;
        }

        private static int GetUniqueCode(int[] sortedIndices)
        {
            var uniqueCode = 0;
            var count = sortedIndices.Length;
            for (var i = 0; i < count; i++)
            {
                // Each index is weighted by its position plus one, and the cube of the count is
                // added at the end. Example: {1, 3} gives 1*1 + 3*2 + 2*2*2 = 15.
                uniqueCode += sortedIndices[i] * (i + 1);
            }

            uniqueCode += count * count * count;
            return uniqueCode;
        }

        private static bool HasIndices(IMatcher<TEntity> matcher, int[] sortedIndices)
        {
            var allOf = matcher as AllOfMatcher<TEntity>;
            // Each table holds matchers of only its own kind, so anything here that is not an
            // AllOfMatcher is taken to be an AnyOfMatcher.
            var existing = allOf != null ? allOf.indices : ((AnyOfMatcher<TEntity>)matcher).indices;
            if (existing == null || existing.Length != sortedIndices.Length)
            {
                return false;
            }
            for (var i = 0; i < existing.Length; i++)
            {
                if (existing[i] != sortedIndices[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class AllOfMatcher<TEntity> : IMatcher<TEntity>
        where TEntity : Entity
    {
        readonly int[] _allOfIndices;

        public int[] indices { get { return _allOfIndices; } }

        public AllOfMatcher(int[] allOfIndices)
        {
            _allOfIndices = allOfIndices;
        }

        public bool Matches(TEntity entity)
        {
            // A null index array matches every entity.
            return _allOfIndices == null || entity.HasComponents(_allOfIndices);
        }
    }

    public class AnyOfMatcher<TEntity> : IMatcher<TEntity>
        where TEntity : Entity
    {
        readonly int[] _anyOfIndices;
        public int[] indices { get { return _anyOfIndices; } }

        public AnyOfMatcher(int[] anyOfIndices)
        {
            _anyOfIndices = anyOfIndices;
        }

        public bool Matches(TEntity entity)
        {
            return _anyOfIndices == null || entity.HasAnyComponent(_anyOfIndices);
        }
    }
}
