/*
 * Represents the vector 0 1 … Size-1 without storing any elements: each element is computed from
 * its position by GetRavelValue, and both GetValue overloads go through it. The array always
 * reports rank 1 and length Size. ToAplArray produces a stored copy, and Reshape builds a stored
 * array only when the shape really changes. Equality with any IAplArray compares numbers element
 * by element, while two IndexArrays are equal when their sizes match, and that size is also the
 * hash code.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    /// <summary>
    /// The files in this folder implement an interpreter for a subset of the
    /// programming language APL.
    /// 
    /// This is an index array - a data structure
    /// containing all values from 0 to Size-1.
    /// </summary>
    public struct IndexArray : IAplArray
    {
        /// <summary>
        /// Number of elements. A default-constructed struct has Size 0 and behaves as an empty
        /// vector.
        /// </summary>
        private int Size;

        public IndexArray(int size)
        {
            Size = size;
        }

        // These methods make an IndexArray compatible with AplArray.
        // Whenever an operator or other dark corner of APL wants to
        // return an IndexArray, it creates an AplArray and returns that instead.

        public AplArray ToAplArray()
        {
            // Fills a stored vector with the values GetRavelValue would produce, so Size 4 gives 0
            // 1 2 3.
            AplArray answer = new AplArray(Size);
            for (int i = 0; i < Size; i++)
                answer.SetRavelValue(i, i);
            return answer;
        }
        public int Rank { get { return 1; } }

        public int Count { get { return Size; } }

        /// <summary>
        /// Only dimension 0 exists because the rank is always 1, so any other dimension raises a
        /// rank error.
        /// </summary>
        public int GetLength(int dimension)
        {
            if (dimension == 0)
                return Size;
            else
                throw new RankErrorException();
        }

        public const string DomainErrorMessage = "Read only array";
        // Index arrays are immutable

        public object GetValue(int index)
        {
            return GetRavelValue(index);
        }

        /// <summary>
        /// Exactly one coordinate is accepted, because a vector is addressed by a single index.
        /// </summary>
        public object GetValue(params int[] index)
        {
            if (index.Length != 1)
                throw new RankErrorException();
            else
                return GetRavelValue(index[0]);
        }

        /// <summary>
        /// The element at each position is the position itself, so index 4 of a size-10 array gives
        /// 4. Negative or too-large indexes raise an index error.
        /// </summary>
        public object GetRavelValue(int index)
        {
            if (index >= 0 && index < Size)
                return index;
            else
                throw new IndexErrorException();
        }
        #region IAplArray Members


        public bool IsScalarEquivalent
        {
            // Only the one-element vector holding just 0 counts as equivalent to a scalar.
            get { return Size == 1; }
        }


        public bool IsSimpleScalar()
        {
            return false;
        }

        public int[] Shape()
        {
            int[] answer = new int[1];
            answer[0] = Size;
            return answer;
        }

        public bool SameShapeAs(IAplArray array)
        {
            // The length is read only after the rank check passes, so GetLength(0) is asked only
            // of vectors.
            return array.Rank == 1 && array.GetLength(0) == Size;

        }

        public object PrototypicalElement()
        {
            return 0;
        }

        /// <summary>
        /// Returns this when the target is the same vector shape and the scalar 0 for an empty
        /// shape. Otherwise it cycles 0 … Size-1 through the new ravel: Size 3 with shape 2 4 gives
        /// 0 1 2 0 1 2 0 1.
        /// </summary>
        public object Reshape(int[] shape)
        {
            if (shape.Length == 1 && shape[0] == Size)
                return this;
            if (shape.Length == 0)
                return 0;     // scalar answer
            AplArray answer = new AplArray(shape);
            // Without this return the loop would write 0, 1, 2 … because j would never equal Size
            // and wrap back.
            if (Size == 0)
                return answer;
            int j = 0;
            for (int i = 0; i < answer.Count; i++)
            {
                answer.SetRavelValue(j, i);
                j++;
                if (j == Size)
                    j = 0;
            }
            return answer;
        }

        public IAplArray Ravel()
        {
            return this;
        }

        #endregion


        #region System.Object Members


        public int Depth()
        {
            return 1;
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "false positive")]
        public override bool Equals(Object obj)
        {
            // Another IndexArray is compared by size alone, and any other IAplArray is compared
            // element by element.
            if (obj is IndexArray)
                return this.Equals((IndexArray)obj);
            else if (obj is IAplArray)
                return this.Equals((IAplArray)obj);
            else
                return false;
        }

        public bool Equals(IAplArray array)
        {
            // Rank and count are checked first, so the loop reads only positions 0 … Size-1 of the
            // other array. A non-numeric element, such as a character, makes the arrays unequal.
            if (array.Rank != 1 || array.Count != Size)
                return false;
            for (int i = 0; i < Size; i++)
            {
                object a = array.GetRavelValue(i);
                if (!a.IsNumber() || PrimitiveFunctions.NotEqual(a, i))
                    return false;
            }
            return true;
        }

        public bool Equals(IndexArray array)
        {
            return Size == array.Size;
        }

        public static bool operator ==(IndexArray left, IAplArray right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(IndexArray left, IAplArray right)
        {
            return !(left.Equals(right));
        }

        public override int GetHashCode()
        {
            // The size serves as the hash, which agrees with Equals between index arrays because
            // that overload compares sizes only.
            return Size;
        }

        #endregion
    }
}
