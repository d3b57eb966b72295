/*
 * Turns runtime values into display text. Format hands its item to StaticFormat, whose dynamic
 * dispatch picks a _Format overload by run-time type. Scalars get APL spelling, with booleans as 0
 * or 1 and a high minus for negatives. Functions, operators and nilads show their names. Arrays go
 * to FormatVector at rank 0 or 1, and to FormatHighRankArray otherwise. Both array paths build
 * DisplayCell rows with FormatRow, which formats nested arrays recursively through StaticFormat.
 * They then join the cells with PadCell, whose spacing depends on each cell's column type.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;


namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class DisplayFormat : IDisplayFormat
    {
    // Format item
        public string Format(dynamic item)
        {
            return StaticFormat(item);

        }
        /// <summary>
        /// Item is dynamic, so the _Format overload is chosen at run time from the item's actual
        /// type. A null is cast to object to pick the null-handling overload, since a bare null
        /// would not bind to one type. The test itself is made on object, so that it is a
        /// reference test and no array's operator == is bound to it.
        /// </summary>
        private static string StaticFormat(dynamic item)
        {
            if ((object)item == null)
                return _Format((object)null);

            return _Format(item);
        }
        private static string _Format(object item)
        {
            // Null, reached through StaticFormat, shows as the ␀ sign.
            if (item == null) return "␀";
            // Types without an overload of their own, such as string, fall back to ToString.
            return item.ToString();
        }
        private static string _Format(bool item)
        {
            if (item == false) return "0";
            return "1";
        }
        private static string _Format(int item)
        {
            string s = item.ToString(CultureInfo.InvariantCulture);
            // APL writes negatives with a high minus: -12 becomes ¯12.
            s = s.Replace('-', '¯');
            return s;
        }
        private static string _Format(char item)
        {
            return item.ToString();
        }
        private static string _Format(double item)
        {
            // Negative infinity takes the high minus, as other negative numbers do.
            if (double.IsInfinity(item)) return item < 0 ? "¯∞" : "∞";
            // 15 significant digits, as double.ToString() gave before .NET Core 3.0 made it the
            // shortest round trip.
            string s = item.ToString("G15", CultureInfo.InvariantCulture);
            // The exponent sign is swapped too, so 1E-05 becomes 1E¯05, and -1.5E+20 ends as
            // ¯1.5E20 after the next line. NaN keeps its ToString text.
            s = s.Replace('-', '¯');
            s = s.Replace("E+", "E");
            return s;
        }
    // Format array
        private static string _Format(AplArray array)
        {
            // The static cast binds this call to the interface overload instead of recursing into
            // this one.
            return _Format((IAplArray)array);
        }
        private static string _Format(IAplArray array)
        {
            // A null array prints as the null sign, the same as any other null.
            if (array == null) return StaticFormat(null);

            // A rank-0 array is laid out like a one-row vector of its Count items.
            switch (array.Rank)
            {
                case 0:
                case 1:
                    return FormatVector(array);
                default:
                    return FormatHighRankArray(array);
            }
        }
    // Format nilad
        private static string _Format(AplNilad nilad)
        {
            return nilad.Name;
        }
        private static string _Format(AplFunction function)
        {
            return function.Name;
        }
        private static string _Format(AplMonadicOperator op)
        {
            return op.Name;
        }
        private static string _Format(AplDyadicOperator op)
        {
            return op.Name;
        }
    // Format vector
        private static string FormatVector(IAplArray array)
        {
            // A vector has no column alignment, so each cell is padded only to its own width. For
            // example, 1 2 3 gives "1 2 3", the chars a and b give "ab", and 1 'a' 2 gives "1 a
            // 2".
            DisplayCell[] row = FormatRow(array: array, ravelStart: 0, count: array.Count);
            StringBuilder formatted = new StringBuilder();

            // Starting from a Normal cell means a leading Normal cell gets no space in front.
            DisplayCell previousCell = new DisplayCell("", ColumnType.Normal);
            for (int i = 0; i < row.Length; i++)
            {
                DisplayCell cell = row[i];

                formatted.Append(
                    PadCell(
                        thisCell: cell,
                        previousCell: previousCell,
                        lastColumn: i == row.Length - 1
                    )
                );

                previousCell = cell;
            }

            return formatted.ToString();
        }
        private static string PadCell(
            DisplayCell thisCell,
            DisplayCell previousCell,
            bool lastColumn)
        {
            // Using the cell's own width means no left padding is added.
            return PadCell(thisCell, previousCell, lastColumn, thisCell.Width);
        }
        private static string PadCell(
            DisplayCell thisCell,
            DisplayCell previousCell,
            bool lastColumn,
            int width)
        {
            StringBuilder cellString = new StringBuilder();
           
            
            string cellContent = thisCell.Content;

            // Update width & content
            if (width > thisCell.Width)
            {
                string leftPaddingText = new string(' ', width - thisCell.Width);
                cellContent = leftPaddingText + cellContent;
            }

            // Normal cells take a leading space only after a non-Normal cell, and a trailing space
            // unless they end the row. Character cells pack with no spaces. Array cells are always
            // framed by one space on each side, even at the row's ends.
            switch (thisCell.Type)
            {
                case ColumnType.Normal:
                    if (previousCell.Type != ColumnType.Normal) cellString.Append(' ');
                    cellString.Append(cellContent);
                    if (!lastColumn) cellString.Append(' ');
                    break;
                case ColumnType.Character:
                    cellString.Append(cellContent);
                    break;
                case ColumnType.Array:
                    cellString.Append(' ');
                    cellString.Append(cellContent);
                    cellString.Append(' ');
                    break;
            }

            return cellString.ToString();
        }
        private static DisplayCell[] FormatRow(
            IAplArray array,
            int ravelStart,
            int count)
        {
            // Reads count consecutive ravel items from ravelStart. Nested arrays are formatted
            // recursively and marked Array, chars are marked Character, and everything else is
            // marked Normal.
            DisplayCell[] formatted = new DisplayCell[count];

            for (int i = 0; i < formatted.Length; i++)
            {
                object value = array.GetRavelValue(ravelStart + i);
                if (value is IAplArray)
                {
                    formatted[i] = new DisplayCell(StaticFormat(value), ColumnType.Array);
                }
                else if (value is Char)
                {
                    formatted[i] = new DisplayCell(value.ToString(), ColumnType.Character);
                }
                else
                {
                    formatted[i] = new DisplayCell(StaticFormat(value), ColumnType.Normal);
                }
            }

            return formatted;
        }
    // Format high-rank 
        private static string FormatHighRankArray(IAplArray array)
        {
            // Rows run along the last axis: shape 2 3 4 has rowLength 4 and Count 24, giving 6
            // rows. When the last axis is empty, Count is used instead, which avoids dividing by
            // zero.
            int rowLength = array.GetLength(array.Rank - 1);
            int rowCount = (rowLength == 0) ? 
                array.Count : array.Count / rowLength;

            DisplayCell[][] cellTable = new DisplayCell[rowCount][];
            {
                // Format each row individually
                for (int i = 0; i < cellTable.Length; i++)
                {
                    cellTable[i] = FormatRow(
                        array: array,
                        ravelStart: rowLength * i,
                        count: rowLength
                    );
                }
            }

            // Calculate column type for each column (lowest precendence is preferred)
            // Array, Normal, Character
            ColumnType[] columnType = new ColumnType[rowLength];
            {
                // As a result, a column of chars only stays packed, while one number among chars
                // spaces the whole column.
                for (int column = 0; column < columnType.Length; column++)
                {
                    ColumnType preferredType = ColumnType.Character;
                    
                    for (int i = 0; i < cellTable.Length; i++)
                    {
                        ColumnType cellType = cellTable[i][column].Type;        
                        if (cellType == ColumnType.Array)
                        {
                            preferredType = ColumnType.Array;
                            break;
                        }
                        if (cellType == ColumnType.Normal && preferredType == ColumnType.Character)
                        {
                            preferredType = ColumnType.Normal;
                        }
                    }

                    columnType[column] = preferredType;
                }
            }

            // Calculate the widths of the columns.
            int[] columnWidth = new int[rowLength];
            {
                // The widest cell sets the column's width, and PadCell right-aligns narrower cells
                // to it.
                for (int column = 0; column < columnWidth.Length; column++)
                {
                    int maxWidth = 0;
                    for (int row = 0; row < cellTable.Length; row++)
                    {
                        maxWidth = Math.Max(maxWidth, cellTable[row][column].Width);
                    }
                    columnWidth[column] = maxWidth;
                }
            }

            // Calculate sub-row spacing
            int[] subRowSpacing = new int[array.Rank - 2];
            {
                // Each entry is the number of rows in one block of a leading axis, built as a
                // running product from the inner axes outward. Shape 2 3 4 gives [3]. Shape 2 2 3
                // 4 gives [6, 3], so one blank line follows row 3 and two follow row 6. Rank 2
                // gives no entries.
                int lastSpacingMultiplier = 1;

                // Each index represents the dimensional index
                for (int i = subRowSpacing.Length - 1; i >= 0; i--)
                {
                    lastSpacingMultiplier *= array.GetLength(i + 1);
                    subRowSpacing[i] = lastSpacingMultiplier;
                }
            }

            // Build string
            StringBuilder formattedArray = new StringBuilder();

            for (int i = 0; i < cellTable.Length; i++)
            {
                DisplayCell[] cellRow = cellTable[i];

                // Resetting this per row keeps the first Normal cell of every row free of a
                // leading space.
                DisplayCell previousCell = new DisplayCell("", ColumnType.Normal);
                for (int j = 0; j < cellRow.Length; j++)
                {
                    // Each cell is padded as its column's type, so a column keeps one spacing.
                    DisplayCell cell = new DisplayCell(cellRow[j].Content, columnType[j]);

                    string paddedCellOutput = PadCell(
                        thisCell: cell,
                        previousCell: previousCell,
                        lastColumn: j == rowLength - 1,
                        width: columnWidth[j]
                    );

                    formattedArray.Append(paddedCellOutput);

                    previousCell = cell;
                }

                // Rows are split by a newline, with none after the last row. One extra newline is
                // added for each block boundary the row closes.
                if (i < cellTable.Length - 1)
                {
                    formattedArray.Append('\n');
                    for (int j = 0; j < subRowSpacing.Length; j++)
                    {
                        if ((i + 1) % subRowSpacing[j] == 0) formattedArray.Append('\n');
                    }
                }
            }

            // Return string representation
            return formattedArray.ToString();
        }
    }

}
