/*
 * Builds the index generator result for a dynamic argument, rejecting anything that is neither a
 * number nor an array. Numbers are handled by an overload chosen from their runtime type,
 * one-element arrays are unwrapped and tried again, and longer vectors give an array of that shape
 * whose cells hold their own index vectors.
 */
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Dynamic;

namespace Telsalin.AplSharp.Interpreter
{
	partial class PrimitiveFunctions
	{
		public static dynamic IndexGenerator(dynamic value)
		{
			if (IsNumber(value) || IsArray(value))
			{
				return _IndexGenerator(value);
			}

			throw new DomainErrorException();
		}

		private static dynamic _IndexGenerator(IAplArray value)
		{
			if (value.Rank > 1)
			{
				throw new RankErrorException();
			}

			if (value.Count == 1)
			{
				// A one-element array is treated as its only item, so a length-1 vector behaves
				// like that scalar.
				return IndexGenerator(value.GetRavelValue(0));
			}
			else
			{
				return MatrixIndexGenerator(value);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
		private static IAplArray _IndexGenerator(char value)
		{
			throw new DomainErrorException();
		}

		private static IAplArray _IndexGenerator(bool value)
		{
			// True counts as 1 and false as 0.
			return _IndexGenerator(value ? 1 : 0);
		}

		private static IAplArray _IndexGenerator(int value)
		{
			if (value < 0)
			{
				throw new DomainErrorException();
			}

			return new IndexArray(value);
		}

		private static IAplArray _IndexGenerator(double value)
		{
			if (!AplMath.IsANearInteger(value))
			{
				throw new DomainErrorException();
			}

			// Going back through the public entry point lets the converted integer reach the int
			// overload.
			return IndexGenerator(AsInteger(value));
		}

		private static dynamic MatrixIndexGenerator(IAplArray value)
		{
			if (value.Count == 0)
			{
				// An empty argument yields the scalar 0.
				return 0;
			}

			int[] shape = IntegerArrayNearestToRavelOf(value);

			foreach (int element in shape)
			{
				if (element < 0)
				{
					throw new DomainErrorException();
				}
			}

			int[] indices = new int[shape.Length];
			AplArray result = new AplArray(shape);

			for (int ravelIndex = 0, length = result.Count; ravelIndex < length; ravelIndex++)
			{
				// Cells are filled in ravel order while indices counts like an odometer: for shape
				// 2 3 it steps 0 0, 0 1, 0 2, then the last digit wraps and the first carries to
				// give 1 0.
				result.SetRavelValue(ToAplArray(indices), ravelIndex);

				for (int indicesIndex = indices.Length - 1; indicesIndex >= 0; indicesIndex--)
				{
					int next = indices[indicesIndex] + 1;

					if (next < shape[indicesIndex])
					{
						indices[indicesIndex] = next;
						break;
					}

					indices[indicesIndex] = 0;
				}
			}

			return result;
		}
	}
}
