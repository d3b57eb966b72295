/*
 * Holds an APL array as a flat row-major item list plus a shape, with the indexing, equality,
 * prototype and reshape rules built on that layout. Count is the product of the dimensions: a
 * rank-0 scalar has Count 1, and any zero dimension gives Count 0. Data always has at least one
 * slot. When Count is 0, that slot holds the prototype, the fill item used for empty results, and
 * because item access is bounded by Count it stays out of reach. Reshape and Ravel can return
 * arrays that share Data with their source, while Clone copies it.
 */
using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Runtime {
    public struct AplArray: IAplArray {

        #region Fields

        /// <summary>
        /// Shape of every scalar. It is shared between instances, and nothing here writes to it.
        /// </summary>
        static int[] EmptyIntArray = new int[0];

        /// <summary>
        /// Items in ravel order: for shape 2 3, item (i, j) sits at i×3+j. The length is Count, or
        /// 1 when Count is 0.
        /// </summary>
        object[] Data;
        int[] _Shape;
        int _Rank;
        int _Count;

        #endregion

        #region Constructors

        /// <summary>
        /// Keeps data by reference, so the result and the caller see the same items. An empty data
        /// array is replaced by a one-slot array holding prototype. The shape is cloned, so later
        /// changes to the caller's int array cannot alter this one.
        /// </summary>
        AplArray(int[] shape, object[] data, object prototype) {
            if (data.Length == 0)
                this.Data = new object[] { prototype };
            else
                this.Data = data;

            this._Shape = CloneArray(shape);
            _Rank = shape.Length;
            _Count = ProductOf(shape);
        }

        /// <summary>
        /// The empty product is 1, which is what gives a rank-0 shape a Count of one. A zero
        /// anywhere makes the product 0.
        /// </summary>
        static int ProductOf(int[] array) {
            int product = 1;
            for (int i = 0; i < array.Length; i++)
                product *= array[i];
            return product;
        }

        /// <summary>
        /// A vector of the given length filled with boxed zeros. Length 0 still allocates one slot,
        /// whose 0 then serves as the prototype. A single int argument binds here rather than to
        /// the params overload.
        /// </summary>
        public AplArray(int shape) {
            _Rank = 1;
            Data = new object[shape == 0 ? 1 : shape];
            for (int i = 0; i < Data.Length; i++)
                Data[i] = 0;
            _Shape = new int[] { shape };
            _Count = shape;
        }

        /// <summary>
        /// Works for any rank. An empty shape yields a scalar holding 0, and a shape with a zero
        /// dimension gets a single zero-filled prototype slot.
        /// </summary>
        public AplArray(params int[] shape) {
            _Rank = shape.Length;
            _Shape = CloneArray(shape);
            _Count = ProductOf(_Shape);
            Data = new object[_Count == 0 ? 1 : _Count];
            for (int i = 0; i < Data.Length; i++)
                Data[i] = 0;
        }

        /// <summary>
        /// Copies Data one level deep, so items that are themselves arrays stay shared with the
        /// source. The shape array is reused, which is fine because no member here writes to it.
        /// </summary>
        AplArray(AplArray cloneSource) {
            this._Rank = cloneSource._Rank;
            this._Shape = cloneSource._Shape;
            this._Count = ProductOf(_Shape);
            this.Data = CloneArray(cloneSource.Data);
        }

        static T[] CloneArray<T>(T[] source) {
            T[] clone = new T[source.Length];
            Array.Copy(source, clone, clone.Length);
            return clone;
        }

        #endregion

        #region Factories

        public AplArray Clone() {
            return new AplArray(this);
        }

        #region Conversion from .NET

        /// <summary>
        /// Returns a copy, so callers cannot change this array's dimensions through the result.
        /// </summary>
        public int[] Shape() {
            return CloneArray(this._Shape);
        }

        /// <summary>
        /// Builds an int vector, with each element stored boxed.
        /// </summary>
        internal static AplArray FromNetArray(int[] source) {
            AplArray target = new AplArray(source.Length);
            for (int i = 0; i < source.Length; i++)
                target.SetRavelValue(source[i], i);
            return target;
        }

        #endregion

        #region New scalar

        /// <summary>
        /// A rank-0 array whose single item is 0.
        /// </summary>
        public static AplArray NewScalar() {
            return new AplArray(AplArray.EmptyIntArray);
        }

        /// <summary>
        /// SetRavelValue rejects MissingValue, so a scalar cannot be made around it.
        /// </summary>
        public static AplArray NewScalar(object value) {
            AplArray scalar = new AplArray(AplArray.EmptyIntArray);
            scalar.SetRavelValue(value, 0);
            return scalar;
        }

        #endregion

        #region New empty vector

        /// <summary>
        /// The spare slot is overwritten with prototype exactly as given. Unlike
        /// NewArrayWithPrototype, it is not first reduced to a prototypical element.
        /// </summary>
        public static AplArray NewEmptyVector(object prototype) {
            AplArray target = new AplArray(0);
            target.Data[0] = prototype;
            return target;
        }

        #endregion

        /// <summary>
        /// For an empty shape, the slot gets the prototype derived from prototype: 7 gives 0, and
        /// "abc" gives "". For a non-empty shape, prototype is ignored and every item is 0.
        /// </summary>
        public static AplArray NewArrayWithPrototype(int[] shape, object prototype) {
            AplArray target = new AplArray(shape);
            if (target.Count == 0)
                target.Data[0] = GetPrototypicalElementFromValue(prototype);
            return target;
        }

        #endregion

        #region Interface

        #region Properties

        public int Rank {
            get { return this._Rank; }
        }

        /// <summary>
        /// True for a rank-0 array or a one-item vector; a 1×1 matrix does not count.
        /// </summary>
        public bool IsScalarEquivalent {
            get { return Rank == 0 || (Rank == 1 && Count == 1);  }
        }

        public bool IsSimpleScalar() {
            return Rank == 0 && Depth() == 0;
        }

        public bool SameShapeAs(IAplArray array) {
            if (this._Shape.Length != array.Rank)
                return false;
            for (int i = 0; i < this._Shape.Length; i++)
                if (this._Shape[i] != array.GetLength(i))
                    return false;
            return true;
        }

        public int Count {
            get { return _Count; }
        }

        /// <summary>
        /// Depth is the deepest item plus one, except that a rank-0 array whose items all report 0
        /// stays at 0. So if numbers report 0, a number vector has depth 1 and a scalar enclosing
        /// that vector has depth 2. For an empty array, only the prototype slot is examined.
        /// </summary>
        public int Depth() {
            int depth = PrimitiveFunctions.Depth(Data[0]);
            for (int i = 1; i < Data.Length; i++) {
                int itemDepth = PrimitiveFunctions.Depth(Data[i]);
                depth = Math.Max(depth, itemDepth);
            }
            if (Rank > 0 || depth > 0)
                depth++;
            return depth;
        }

        /// <summary>
        /// Dimensions are zero-based: a rank-2 array accepts 0 and 1, and a scalar accepts none.
        /// </summary>
        public int GetLength(int dimension) {
            if (dimension < 0 || dimension >= Rank)
                throw new ArgumentOutOfRangeException(
                    "dimension",
                    "dimension must be between 0 and one less than the rank of the array.");
            return this._Shape[dimension];
        }

        #endregion

        #region Access

        #region Get

        /// <summary>
        /// Returns the element at the specified vector index.
        /// </summary>
        /// <returns>the element at the specified ravel index</returns>
        public object GetValue(int index) {
            return GetRavelValue(index);
        }

        /// <summary>
        /// Returns the element at the specified multi-dimensional array index. 
        /// </summary>
        /// <returns>the element at the specified multi-dimensional array index</returns>
        public object GetValue(params int[] index) {
            int i = GetRavelIndex(index);
            return GetRavelValue(i);
        }

        #endregion

        #region Set

        /// <summary>
        /// Sets the element at the specified vector index.
        /// </summary>
        internal void SetValue(object value, int index) {
            SetRavelValue(value, index);
        }

        /// <summary>
        /// Sets the element at the specified multi-dimensional array index. 
        /// </summary>
        internal void SetValue(object value, params int[] index) {
            int i = GetRavelIndex(index);
            SetRavelValue(value, i);
        }

        #endregion

        #region IAplArray

        object IAplArray.GetRavelValue(int index) {
            return GetRavelValue(index);
        }

        internal object GetRavelValue(int index) {
            return GetItem(index);
        }

        /// <summary>
        /// MissingValue is refused with a ValueErrorException before anything is stored.
        /// </summary>
        internal void SetRavelValue(object value, int index) {
            if (value == MissingValue.Singleton)
                throw new ValueErrorException(value.ToString());
            SetItem(value, index);
        }

        #endregion

        #region As index (internal)

        /// <summary>
        /// Bounded by Count rather than Data.Length, so the prototype slot of an empty array can
        /// never be read or written as an item.
        /// </summary>
        void SetItem(object value, int Index) {
            if (Index >= Count || Index < 0)
                throw new IndexErrorException();
            Data[Index] = value;
        }

        object GetItem(int Index) {
            if (Index >= Count || Index < 0)
                throw new IndexErrorException();
            object item = Data[Index];
            return item;
        }

        /// <summary>
        /// Walks the dimensions from last to first, adding index × stride and then growing the
        /// stride by that dimension's length. For shape 2 3 and index 1 2: first 2×1 = 2 and the
        /// stride becomes 3, then 1×3 = 3, giving 5. A wrong number of indices, an index outside
        /// its dimension, or an overflowing product raises IndexErrorException.
        /// </summary>
        public int GetRavelIndex(params int[] index) {
            if (index.Length != _Shape.Length)
                throw new IndexErrorException();

            int ravelIndex = 0;
            int stride = 1;
            for (int dimension = _Shape.Length - 1; dimension >= 0; dimension--) {
                int i = index[dimension];
                int listLength = _Shape[dimension];

                if (i < 0 || i >= listLength)
                    throw new IndexErrorException();

                try {
                    ravelIndex += checked(i * stride);
                    stride *= listLength;
                }
                catch (OverflowException) {
                    throw new IndexErrorException();
                }
            }

            return ravelIndex;
        }

        #endregion

        #endregion

        #region Member access

        /// <summary>
        /// An empty array returns its stored prototype; otherwise the prototype is computed from
        /// the first item.
        /// </summary>
        public object PrototypicalElement() {
            if (Count == 0)
                return Data[0];
            return GetPrototypicalElementFromValue(Data[0]);
        }

        #region Helpers

        /// <summary>
        /// Numbers map to 0, strings to "", chars to a blank, and other non-arrays to null. A
        /// simple scalar array unwraps to its item's prototype. Any other array becomes a
        /// same-shape array of item prototypes.
        /// </summary>
        static object GetPrototypicalElementFromValue(object value) {
            if (value.IsNumber())
                return 0;
            if (value is string)
                return "";
            if (value is char)
                return ' ';
            IAplArray array = value as IAplArray;
            if (array == null)
                return null;
            if (array.IsSimpleScalar())
                return GetPrototypicalElementFromValue(array.GetRavelValue(0));
            return GetPrototypeArray(array);
        }

        /// <summary>
        /// Recurses into nested items, so the result mirrors the nesting with every leaf replaced.
        /// An empty source gives an empty result whose slot holds 0.
        /// </summary>
        static AplArray GetPrototypeArray(IAplArray array) {
            AplArray prototypeArray = new AplArray(array.Shape());
            for (int i = 0, length = prototypeArray.Count; i < length; i++)
                prototypeArray.SetRavelValue(GetPrototypicalElementFromValue(array.GetRavelValue(i)), i);
            return prototypeArray;
        }

        #endregion

        #endregion

        #region Accessor

        /// <summary>
        /// AplArray arguments go to the struct overload. Other implementations are compared through
        /// the interface: rank first, then each length, then prototypes when empty, and otherwise
        /// items pairwise with PrimitiveFunctions.NotMatch.
        /// </summary>
        public bool Equals(IAplArray array) {
            if (array is AplArray)
                return Equals((AplArray)array);
            
            // 'this' cannot be null as per C# implementation
            if (array == null)
                return false;

            if (this.Rank != array.Rank)
                return false;

            for (int i = 0; i < this._Shape.Length; i++)
                if (this._Shape[i] != array.GetLength(i))
                    return false;

            // Empty arrays of equal shape are equal only if their prototypes are, so an empty
            // number vector (prototype 0) differs from an empty character vector (prototype ' ').
            if (Count == 0) {
                object prototypicalElement = this.PrototypicalElement();
                if (prototypicalElement == null)
                    return array.PrototypicalElement() == null;
                return prototypicalElement.Equals(array.PrototypicalElement());
            }

            for (int i = 0; i < this.Data.Length; i++)
                if (PrimitiveFunctions.NotMatch(this.Data[i], array.GetRavelValue(i)))
                    return false;

            return true;
        }

        /// <summary>
        /// Same rule as the interface overload, but it reads the other array's fields directly.
        /// </summary>
        public bool Equals(AplArray array) {
            if (this.Rank != array.Rank)
                return false;

            for (int i = 0; i < this._Shape.Length; i++)
                if (this._Shape[i] != array._Shape[i])
                    return false;

            if (Count == 0) {
                object prototypicalElement = this.PrototypicalElement();
                if (prototypicalElement == null)
                    return array.PrototypicalElement() == null;
                return prototypicalElement.Equals(array.PrototypicalElement());
            }

            for (int i = 0; i < this.Data.Length; i++)
                if (PrimitiveFunctions.NotMatch(this.Data[i], array.Data[i]))
                    return false;

            return true;
        }

        /// <summary>
        /// Compares two AplArrays for equality.
        /// </summary>
        /// <param name="left">An AplArray to compare.</param>
        /// <param name="right">An AplArray to compare.</param>
        /// <returns>True if the AplArrays contain the same data, false otherwise.</returns>
        public static bool operator ==(AplArray left, IAplArray right) {
            return left.Equals(right);
        }

        /// <summary>
        /// Compares two AplArrays for inequality.
        /// </summary>
        /// <param name="left">An AplArray to compare.</param>
        /// <param name="right">An AplArray to compare.</param>
        /// <returns>True if the AplArrays do not contain the same data, false otherwise.</returns>
        public static bool operator !=(AplArray left, IAplArray right) {
            return !left.Equals(right);
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "false positive")]
        public override bool Equals(object obj) {
            if (obj is AplArray)
                return Equals((AplArray)obj);
            return
                obj is IAplArray &&
                Equals((IAplArray)obj);
        }

        /// <summary>
        /// Sums the dimensions, so equal arrays always hash alike. Shapes 2 3 and 3 2 both give 5,
        /// and contents never affect the hash.
        /// </summary>
        public override int GetHashCode() {
            int hashCode = 0;
            for (int i = 0; i < this._Shape.Length; i++)
                hashCode += this._Shape[i];
            return hashCode;
        }

        #endregion

        #region Reshape
        /// <summary>
        /// Fills the requested shape from this array's items in ravel order, repeating them
        /// cyclically.
        /// </summary>
        public object Reshape(int[] shape) {
            // An empty shape yields a scalar. If this array is empty, that is the prototype.
            // Otherwise it is the first item, returned bare when its depth is 0 and wrapped as a
            // rank-0 array otherwise.
            if (shape.Length == 0) {
                if (this.Count == 0)
                    return this.PrototypicalElement();

                object value = GetRavelValue(0);
                if (value.Depth() == 0)
                    return value;
                return NewScalar(value);
            }

            int length = ProductOf(shape);

            // A zero-length target keeps this array's prototype, so later operations on the empty
            // result still know what kind of items it would hold.
            if (length == 0)
                return NewArrayWithPrototype(shape, this.PrototypicalElement());

            // An empty source has nothing to cycle through, so every target item is the prototype.
            if (Count == 0) {
                object fill = this.PrototypicalElement();
                AplArray result = new AplArray(shape);
                for (int ii = 0; ii < length; ii++)
                    result.SetRavelValue(fill, ii);
                return result;
            }

            // When the item counts match, the result shares Data with this array instead of
            // copying it.
            if (length == Count)
                return new AplArray(shape, Data, null);

            // Cycles through the source: 1 2 3 reshaped to 5 gives 1 2 3 1 2, and reshaped to 2
            // gives 1 2.
            AplArray target = new AplArray(shape);
            int targetCount = target.Count;
            int sourceCount = Count;

            int targetIndex = 0;
            int sourceIndex = 0;
            while (targetIndex < targetCount) {
                if (sourceIndex >= sourceCount)
                    sourceIndex = 0;
                target.SetRavelValue(GetRavelValue(sourceIndex), targetIndex);
                targetIndex++;
                sourceIndex++;
            }

            return target;
        }

        #endregion

        /// <summary>
        /// A vector returns itself. Any other rank returns a vector of length Count over the same
        /// Data, so a scalar becomes a one-item vector and a 2×3 matrix becomes a six-item vector.
        /// </summary>
        public IAplArray Ravel() {
            if (Rank == 1)
                return this;
            else {
                object prototype = (Count == 0) ? PrototypicalElement() : null;
                return new AplArray(new int[] { Count }, Data, prototype);
            }
        }
        #endregion

    }
}
