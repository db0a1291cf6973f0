namespace LordaLia.CryptoDoc.Gu46
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Представляет класс, содержащий методы для работы со строками.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Разбить строку <paramref name="stringValue"/> на строки по символу <paramref name="separator"/>.
        /// </summary>
        /// <param name="stringValue">
        /// Строка.
        /// </param>
        /// <param name="separator">
        /// Символ-разделитель.
        /// </param>
        /// <returns>
        /// Строки полученные путем разделения строки <paramref name="stringValue"/> по символу
        /// <paramref name="separator"/>.
        /// </returns>
        /// <exception cref="global::System.ArgumentNullException">
        /// Параметр <paramref name="stringValue"/> равен null.
        /// </exception>
        public static IList<string> DividingByLines(string stringValue, char separator)
        {
            if (stringValue == null)
            {
                throw new System.ArgumentNullException("stringValue");
            }

            IList<string> result = new List<string>();

            // Empty or whitespace-only input gives an empty list; non-blank pieces keep their own
            // surrounding spaces.
            if (stringValue.Trim().Length > 0)
            {
                IList<string> lines = new List<string>();
                lines = stringValue.Split(separator);

                foreach (string line in lines)
                {
                    if (line.Trim().Length != 0)
                    {
                        result.Add(line);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Разделить строку <paramref name="stringValue"/> на строки не более символов <paramref name="maxLength"/>.
        /// </summary>
        /// <param name="stringValue">
        /// Строка.
        /// </param>
        /// <param name="maxLength">
        /// Максимальное количество символов в строке.
        /// </param>
        /// <param name="separator">
        /// Символ-разделитель.
        /// </param>
        /// <returns>
        /// Cтроки полученные путем разделения строки <paramref name="stringValue"/> по символам не более
        /// <paramref name="maxLength"/>.
        /// </returns>
        /// <exception cref="global::System.ArgumentNullException">
        /// Параметр <paramref name="stringValue"/> равен null.
        /// </exception>
        /// <exception cref="global::System.ArgumentOutOfRangeException">
        /// Параметр <paramref name="maxLength"/> меньше единицы.
        /// </exception>
        public static IList<string> DividingByLines(string stringValue, int maxLength, char separator)
        {
            if (stringValue == null)
            {
                throw new System.ArgumentNullException("stringValue");
            }

            if (maxLength < 1)
            {
                throw new System.ArgumentOutOfRangeException("maxLength");
            }

            IList<string> result = new List<string>();
            if (stringValue.Trim().Length > 0)
            {
                IList<string> words = new List<string>();
                words = stringValue.Split(separator);

                StringBuilder row = new StringBuilder();
                StringBuilder sb = new StringBuilder();

                // For a separator other than a space, each piece except the last keeps its
                // separator at the end, so "a,b" with ',' becomes "a," and "b". AppendWord then
                // joins pieces without adding anything. For a space, AppendWord puts the space
                // back between words instead.
                if (separator != ' ')
                {
                    for (int i = 0; i < words.Count - 1; i++)
                    {
                        words[i] = words[i] + separator;
                    }
                }

                foreach (string word in words)
                {
                    if (word.Trim().Length != 0)
                    {
                        AppendWord(sb, word, separator);

                        // sb mirrors row plus the new word, so going past maxLength means the word
                        // does not fit on the current row. AddRow flushes that row, and sb
                        // restarts from whatever AddRow left in row so the next word is measured
                        // against it.
                        if (sb.Length > maxLength)
                        {
                            AddRow(result, row, maxLength, word, separator);
                            sb.Length = 0;
                            if (row.Length > 0)
                            {
                                sb.Append(row.ToString());
                            }
                        }
                        else
                        {
                            AppendWord(row, word, separator);
                            // A row that is exactly full is emitted at once, so the next word
                            // opens a new row without a leading space.
                            if (row.Length == maxLength)
                            {
                                AddRow(result, row, maxLength, string.Empty, separator);
                                sb.Length = 0;
                                if (row.Length > 0)
                                {
                                    sb.Append(row.ToString());
                                }
                            }
                        }
                    }
                }

                // ==============================
                // Если что-то осталось в буфере
                // ==============================
                if (row.Length > 0)
                {
                    AddRow(result, row, maxLength, string.Empty, separator);
                }
            }
            else
            {
                // Unlike the overload above, blank input comes back as one element holding the
                // input unchanged, not as an empty list.
                result.Add(stringValue);
            }

            return result;
        }

        /// <summary>
        /// Добавить слово <paramref name="word"/> в строку <paramref name="sb"/>.
        /// </summary>
        /// <param name="sb">
        /// Строка.
        /// </param>
        /// <param name="word">
        /// Cлово.
        /// </param>
        /// <param name="separator">
        /// Символ-разделитель.
        /// </param>
        private static void AppendWord(StringBuilder sb, string word, char separator)
        {
            if (word.Trim().Length > 0)
            {
                if (sb.Length > 0 && separator == ' ')
                {
                    sb.Append(separator);
                }

                sb.Append(word);
            }
        }

        /// <summary>
        /// Добавить строку <paramref name="row"/> в строковый буфер <paramref name="result"/>.
        /// </summary>
        /// <param name="result">
        /// Cтроковый буфер.
        /// </param>
        /// <param name="row">
        /// Строка.
        /// </param>
        /// <param name="maxLength">
        /// Максимальная длина строки.
        /// </param>
        /// <param name="word">
        /// Слово.
        /// </param>
        /// <param name="separator">
        /// Символ-разделитель.
        /// </param>
        private static void AddRow(
            IList<string> result, StringBuilder row, int maxLength, string word, char separator)
        {
            if (word.Length > maxLength)
            {
                int startIndex = 0;
                int len = 0;

                while (startIndex < word.Length)
                {
                    if (startIndex == 0)
                    {
                        if (row.Length == 0)
                        {
                            len = maxLength;
                        }
                        else
                        {
                            // The first chunk only fills what is left of the current row, less one
                            // for the joining space. Example: maxLength 10, row "abcd", a
                            // 15-character word and a space separator give 5 characters here and
                            // then a full row of 10.
                            len = maxLength - row.Length - (separator == ' ' ? 1 : 0);
                        }
                    }
                    else if (maxLength < word.Length - startIndex)
                    {
                        len = maxLength;
                    }
                    else
                    {
                        len = word.Length - startIndex;
                    }

                    if (len < 0)
                    {
                        len = 0;
                    }

                    AppendWord(row, word.Substring(startIndex, len), separator);
                    startIndex += len;

                    // A zero-length first chunk leaves startIndex at 0, so the current row is
                    // flushed as it is. The next pass then sees an empty row and takes a full
                    // maxLength chunk, which keeps the loop moving.
                    if (row.Length == maxLength || startIndex == 0)
                    {
                        result.Add(row.ToString());
                        row.Length = 0;
                    }
                }
            }
            else
            {
                // A word no longer than maxLength is never split; it moves whole onto a new row.
                result.Add(row.ToString());
                row.Length = 0;
                AppendWord(row, word, separator);
            }
        }
    }
}
