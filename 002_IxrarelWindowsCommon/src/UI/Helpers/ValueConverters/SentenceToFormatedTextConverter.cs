/*
 * Fills a bound TextBlock's Inlines as a side effect and always returns null. In grammar mode it
 * rebuilds the reference sentence and shows each listed word in bold and underlined at its
 * position. In any other mode, or without a word list, it shows the plain text. The expected
 * values are [0] TextBlock, [1] plain text, [2] List<WordPositionInfo>, [3] reference sentence and
 * [4] mode name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class SentenceToFormatedTextConverter : IMultiValueConverter
    {
        public string Text { private get; set; }
        public Object Controll { private get; set; }
        public string ActiveText { private get; set; }
        public bool IsGrammarCheckMode { private get; set; }

        public Object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public Object Convert(object[] value, Type targetType, Object parameter, CultureInfo culture)
        {
            var tb = value[0] as TextBlock;
            var wordInfoList = value[2] as List<WordPositionInfo>;

            var mode = VisibilityMode.Gramar;
            tb.Inlines.Clear();
            // Parsing is case-sensitive, and a mode name that does not parse also falls back to
            // plain text.
            if (!VisibilityMode.TryParse<VisibilityMode>(value[4].ToString(), out mode)
                || mode != VisibilityMode.Gramar || wordInfoList == null)
            {
                tb.Inlines.Add(new Run((string)value[1]));
                return null;
            }

            var reference = (string)value[3];
            
            tb.ClearValue(TextBlock.TextProperty);

            var current = 0;
            foreach (var win in wordInfoList)
            {
                tb.Inlines.Add(reference.Substring(current, win.Position - current));
                tb.Inlines.Add(new Run(win.Word) { FontWeight = System.Windows.FontWeights.Bold, TextDecorations = System.Windows.TextDecorations.Underline });
                current = win.Length + win.Position;
            }

            if (current < reference.Length)
                tb.Inlines.Add(reference.Substring(current));

            return null;
        }


        public class DiffWord
        {
            public string Word { get; set; }
            public bool IsDifferent { get; set; }
        }
    }
}
