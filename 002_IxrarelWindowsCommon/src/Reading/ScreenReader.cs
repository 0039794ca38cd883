/*
 * Reads aloud the accessible element under the mouse cursor. GetAndReadText takes the cursor
 * position and gathers the value, help and name strings of the IAccessible at that point, together
 * with its screen rectangle. It lets the caller's check veto the read, then ReadText hands the
 * first non-empty string to the reading service on a background task. The reading service's
 * IsPreviousReadingFinished flag is the shared gate: ReadText clears it before starting, and while
 * it is cleared a call to GetAndReadText stops the current reading instead of starting another.
 */
namespace Ixrarel.Windows.Common.Reading
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;

    using Ixrarel.Windows.Logger;

    using WindowsAPI;

    public class ScreenReader
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(ScreenReader));

        private readonly IReadingService _readingService;

        private readonly IApplicationRoutine _applicationRoutine;

        public ScreenReader(IReadingService readingService, IApplicationRoutine applicationRoutine)
        {
            this._readingService = readingService;
            this._applicationRoutine = applicationRoutine;
        }

        /// <summary>
        /// Method for reading text for all application windows
        /// </summary>
        /// <param name="textCheckMethod">func for checkins text</param>
        /// <param name="text">text under mouse cursor</param>
        /// <returns></returns>
        public bool GetAndReadText(
            Func<string[], IntPtr, bool> textCheckMethod,
            EventHandler<ReadingEventArgs> speakChanged,
            out string[] text)
        {
            // The out parameter starts as an empty array, so the stop path and the zero-coordinate
            // path return no text.
            text = new string[] { };

            if (this._readingService.IsPreviousReadingFinished)
            {
                var cursorPoint = new POINT(0, 0);
                // The point starts at (0, 0), so if the call fails the coordinates stay zero and
                // the check below skips reading.
                NativeMethods.GetCursorPos(ref cursorPoint);

                Logger.Debug($"GetAndReadText point x = {cursorPoint.x}");

                // A zero on either axis skips reading. This includes a cursor on the left or top
                // screen edge, such as (0, 500), and such a call still returns true.
                if (cursorPoint.x != 0 && cursorPoint.y != 0)
                {
                    var textBoundingRectangle = Rectangle.Empty;
                    var iPtrWindow = IntPtr.Zero;
                    text = this.GetLineUnderCursor(cursorPoint.x, cursorPoint.y, out textBoundingRectangle);

                    iPtrWindow = NativeMethods.WindowFromPoint(cursorPoint);

                    // The check receives all four strings and the handle of the window under the
                    // cursor. Returning true makes this method return false without reading
                    // anything.
                    var accesibleLabel = textCheckMethod(text, iPtrWindow);
                    if (accesibleLabel) return false;

                    this.ReadText(text, cursorPoint, textBoundingRectangle, speakChanged);
                }
            }
            else
            {
                // A call that arrives while a reading is still running stops that reading and
                // returns true.
                this._readingService.StopReading(true);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Get line under cursor after click
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="objRect"></param>
        /// <returns>
        /// 0-accValue
        /// 1-accHelp
        /// 2-accName
        /// 3-empty
        /// </returns>
        private string[] GetLineUnderCursor(int x, int y, out Rectangle objRect)
        {
            int screenUnitLeft, screenUnitTop, screenUnitWidth, screenUnitHeight;
            // The slots are filled in the order value, help, name. Slot 3 is always the empty
            // accValue.
            var lines = new[] { "", "", "", "" };
            objRect = new Rectangle(0, 0, 0, 0);

            object target;
            Accessibility.IAccessible accessible;
            var accValue = string.Empty;

            // AccessibleObjectFromPoint returns an HRESULT, and 0 means success. Any other result
            // leaves all four lines empty and the rectangle zero-sized.
            if (NativeMethods.AccessibleObjectFromPoint(new POINT(x, y), out accessible, out target).ToInt32() == 0)
            {
                try
                {
                    var accessibilityValue = this.GetString(accessible, target, RequestAccItem.Value);
                    var accessibilityName = this.GetString(accessible, target, RequestAccItem.Name);
                    var accessibilityHelp = this.GetString(accessible, target, RequestAccItem.Help);

                    lines[0] = accessibilityValue; // Value of current element
                    lines[1] = accessibilityHelp; // Description of current element
                    lines[2] = accessibilityName; // Name of current element
                    lines[3] = accValue;

                    // The lines are assigned before accLocation runs. If accLocation throws, the
                    // text is kept but objRect stays (0, 0, 0, 0), and CorrectRectCoordinates
                    // later fills it in.
                    accessible.accLocation(out screenUnitLeft, out screenUnitTop, out screenUnitWidth, out screenUnitHeight, target);
                    objRect = new Rectangle(
                        screenUnitLeft,
                        screenUnitTop,
                        screenUnitWidth,
                        screenUnitHeight);
                }
                catch (Exception e)
                {
                }
            }

            return lines;
        }

        /// <summary>
        /// Get information from IAccessible object
        /// </summary>
        /// <param name="accessible">Accessible object</param>
        /// <param name="target">Target AccessibleObject</param>
        /// <param name="request">Information we want to receive from AccessibleObject</param>
        /// <returns></returns>
        private string GetString(Accessibility.IAccessible accessible, object target, RequestAccItem request)
        {
            // Every accessor call is wrapped in a try block. Any exception, or a request the
            // switch does not handle, yields an empty string. A COM accessor may return null, and
            // ReadText's IsNullOrEmpty checks handle that.
            try
            {
                switch (request)
                {
                    case RequestAccItem.Value:
                        return accessible.get_accValue(target);

                    case RequestAccItem.Name:
                        return accessible.get_accName(target);

                    case RequestAccItem.Role:
                        return accessible.get_accRole(target).ToString();

                    case RequestAccItem.Help:
                        return accessible.get_accHelp(target);
                }
            }
            catch (Exception e)
            {
            }

            return string.Empty;
        }

        private void ReadText(
            string[] lines,
            POINT cursorPoint,
            Rectangle textBoundingRectangle,
            EventHandler<ReadingEventArgs> speak)
        {
            // When nothing is readable, the method returns before clearing
            // IsPreviousReadingFinished, so the next call is not turned into a stop.
            if (lines.All(string.IsNullOrEmpty))
            {
                return;
            }

            // The flag is cleared synchronously, before the task starts, so a quick second call
            // already takes the stop branch.
            this._readingService.IsPreviousReadingFinished = false;

            Task.Run(() =>
                {
                    // The closure captured its own copy of the rectangle, and ref updates that
                    // copy.
                    this.CorrectRectCoordinates(cursorPoint, ref textBoundingRectangle);

                    // The break means only the first non-empty entry is read. For example, with
                    // value "", help "Opens file" and name "Open", only "Opens file" is spoken.
                    foreach (var text in lines.Where(x => !string.IsNullOrEmpty(x)))
                    {
                        // The Started event is raised with a null sender before the text is passed
                        // to Read.
                        speak?.Invoke(null, new ReadingEventArgs
                        {
                            Status = ReadingStatus.Started,
                        });

                        // The corrected rectangle and the main window area from the application
                        // routine are passed along with the text.
                        this._readingService.Read(text, textBoundingRectangle, this._applicationRoutine.MainViewModel.MainWindowArea, false);
                        break;
                    }
                });
        }

        /// <summary>
        /// RECT deafult values is 0, we need
        /// Bounding box around phrase so we can correctly 
        /// identify position of phrase regarding screen
        /// </summary>
        /// <param name="textBoundingRectangle"></param>
        private void CorrectRectCoordinates(POINT cursorPoint, ref Rectangle textBoundingRectangle)
        {
            // Both X and Y must be zero before the position is replaced by the cursor point. For
            // example, a failed accLocation at cursor (300, 150) ends up as (300, 150, 400, 200).
            if (textBoundingRectangle.X == 0 && textBoundingRectangle.Y == 0)
            {
                textBoundingRectangle.Y = cursorPoint.y;
                textBoundingRectangle.X = cursorPoint.x;
            }

            // A zero height becomes 200 and a zero width becomes 400. Non-zero sizes are kept.
            textBoundingRectangle.Height = textBoundingRectangle.Height == 0 ? 200 : textBoundingRectangle.Height;
            textBoundingRectangle.Width = textBoundingRectangle.Width == 0 ? 400 : textBoundingRectangle.Width;
        }

        /// <summary>
        /// Selects which IAccessible accessor GetString calls.
        /// </summary>
        enum RequestAccItem
        {
            Value,
            Name,
            Role,
            Help,
        }
    }
}
