/*
 * Adds an attached property that switches WPF spell checking on a TextBox and fills its context
 * menu with spelling entries each time the menu opens. Enabling sets the spelling style and
 * language, gives the box a cut/copy/paste menu if it has none, and subscribes to
 * ContextMenuOpening. Each opening first removes earlier entries tagged "S", then reloads the
 * cached dictionary text if the first custom dictionary's path changed. It then shows only the
 * suggestions found in that text. "Add To Dictionary" appends the word at the caret to that first
 * dictionary file and reloads the cache. The cache and the last path are static, so all text boxes
 * share them.
 */
using Galrolia.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace QualaZo.QualaZo_II.Tools
{
    public class GalroliaSpellCheck
    {
        /// <summary>
        /// One string per existing custom dictionary file, refreshed by GetDictionariesContent;
        /// stays null until some opening sees a first dictionary path different from
        /// previousDictionary.
        /// </summary>
        private static List<string> dictionariesContent;
        /// <summary>
        /// Path of the first custom dictionary the cache was last loaded for; it starts equal to
        /// the path used when a box has no custom dictionaries, so such a box does not load
        /// anything.
        /// </summary>
        private static string previousDictionary = "";

        public static readonly DependencyProperty IsSpellCheckEnabledProperty = DependencyProperty.RegisterAttached("IsSpellCheckEnabled", typeof(bool), typeof(SpellCheck), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsSpellCheckEnabledChangedCallback)));

        /// <summary>
        /// Compares each Uri entry's LocalPath with path as an exact, case-sensitive string, skips
        /// entries that are not Uris, and stops at the first match.
        /// </summary>
        public static bool IsDictionaryExist(TextBox control, string path)
        {
            bool exists = false;
            foreach (object dictionary in control.SpellCheck.CustomDictionaries)
            {
                if (dictionary is Uri && (dictionary as Uri).LocalPath == path)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        public static bool GetIsSpellCheckEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSpellCheckEnabledProperty);
        }

        public static void SetIsSpellCheckEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSpellCheckEnabledProperty, value);
        }

        private static void IsSpellCheckEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox control = d as TextBox;
            ContextMenu menu = new ContextMenu();
            // The new state is read back through the getter rather than from e.NewValue.
            control.SpellCheck.IsEnabled = GetIsSpellCheckEnabled(control);
            if (GetIsSpellCheckEnabled(control))
            {
                control.SpellCheck.SpellingReform = SpellingReform.Prereform;
                control.Language = XmlLanguage.GetLanguage("en-us");
                menu.Items.Add(new MenuItem() { Command = ApplicationCommands.Cut });
                menu.Items.Add(new MenuItem() { Command = ApplicationCommands.Copy });
                menu.Items.Add(new MenuItem() { Command = ApplicationCommands.Paste });
                // An existing menu is kept; the spelling entries are added to it at opening time
                // instead.
                if (control.ContextMenu == null)
                {
                    control.ContextMenu = menu;
                }
                control.ContextMenuOpening += new ContextMenuEventHandler(control_ContextMenuOpening);
            }
            else
            {
                ClearSpellCheckMenuItems(control.ContextMenu);
                // Removing a fresh delegate works because delegates to the same static method
                // compare equal.
                control.ContextMenuOpening -= new ContextMenuEventHandler(control_ContextMenuOpening);
            }
        }

        private static List<string> GetDictionariesContent(TextBox control)
        {
            List<string> content = new List<string>();
            foreach (object dictionary in SpellCheck.GetCustomDictionaries(control))
            {
                // Every dictionary entry is taken to be a file Uri, and each existing file is read
                // whole into memory.
                string path = (dictionary as Uri).LocalPath;
                // Missing files are skipped, so the list can be shorter than the dictionary count.
                if (File.Exists(path))
                {
                    content.Add(File.ReadAllText(path));
                }
            }
            return content;
        }

        private static void control_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            TextBox control = sender as TextBox;
            ContextMenu menu = control != null ? control.ContextMenu : null;
            // Add To Dictionary also carries IgnoreSpellingError, so a click both ignores the
            // error and runs the Click handler that appends the word.
            MenuItem addToDictionaryItem = GetMenu(I18N._("Add To Dictionary"), EditingCommands.IgnoreSpellingError, control);
            MenuItem ignoreAllItem = GetMenu(I18N._("Ignore All"), EditingCommands.IgnoreSpellingError, control);
            MenuItem noSuggestionsItem = GetMenu(I18N._("(No suggestions)"), null, null);
            int suggestionsCount = 0;
            string dictionaryPath = "";
            if (menu != null)
            {
                // Captured now, so the Click handler uses the caret position from when the menu
                // opened, not from when it is clicked.
                int caretPos = control.CaretIndex;
                SpellingError error = control.GetSpellingError(caretPos);
                if (control.SpellCheck.CustomDictionaries.Count > 0)
                {
                    dictionaryPath = (control.SpellCheck.CustomDictionaries[0] as Uri).LocalPath;
                }
                // Clearing first keeps repeated openings from stacking duplicate entries.
                ClearSpellCheckMenuItems(menu);
                // The cache is shared, so moving between boxes whose first dictionaries differ
                // reloads it; otherwise only AddToDictionary refreshes it.
                if (dictionaryPath != previousDictionary)
                {
                    dictionariesContent = GetDictionariesContent(control);
                    previousDictionary = dictionaryPath;
                }
                if (error != null)
                {
                    // Every insert goes to index 0, so the menu ends up in reverse order:
                    // suggestions, separator, Ignore All, Add To Dictionary, separator, then the
                    // original items. Suggestions also come out reversed, so "cat" then "cut"
                    // shows "cut" above "cat".
                    menu.Items.Insert(0, new Separator() { Tag = "S" });
                    addToDictionaryItem.Click += (o, ev) => AddToDictionary(control, caretPos);
                    addToDictionaryItem.IsEnabled = File.Exists(dictionaryPath);
                    menu.Items.Insert(0, addToDictionaryItem);
                    menu.Items.Insert(0, ignoreAllItem);
                    menu.Items.Insert(0, new Separator() { Tag = "S" });
                    foreach (string suggestion in error.Suggestions)
                    {
                        // This is a substring test, so suggestion "at" matches a dictionary
                        // containing "cat\n", and a word on a last line with no trailing newline
                        // is not found. With no cache loaded, no suggestion passes.
                        if (dictionariesContent != null && dictionariesContent.Count(content => content.Contains(suggestion + "\n")) > 0)
                        {
                            suggestionsCount++;
                            menu.Items.Insert(0, GetMenu(suggestion, EditingCommands.CorrectSpellingError, control));
                        }
                    }
                    if (suggestionsCount == 0)
                    {
                        noSuggestionsItem.IsEnabled = false;
                        menu.Items.Insert(0, noSuggestionsItem);
                    }
                }
            }
        }

        /// <summary>
        /// Only a Uri in first position is written to; the word is appended with "\n" so the
        /// containment test in the opening handler can find it, and the cache reload makes it
        /// appear at the next opening.
        /// </summary>
        private static void AddToDictionary(TextBox control, int caretPos)
        {
            string currentWord = Word.GetWordFromPosition(control.Text, caretPos).Text;
            if (control.SpellCheck.CustomDictionaries.Count > 0 && control.SpellCheck.CustomDictionaries[0] is Uri)
            {
                string dictionaryPath = (control.SpellCheck.CustomDictionaries[0] as Uri).LocalPath;
                using (StreamWriter writer = File.AppendText(dictionaryPath))
                {
                    writer.Write(currentWord + "\n");
                }
                dictionariesContent = GetDictionariesContent(control);
            }
        }

        private static MenuItem GetMenu(string header, ICommand command, TextBoxBase target)
        {
            // Tag "S" marks the item for ClearSpellCheckMenuItems, and the header doubles as
            // CommandParameter so CorrectSpellingError receives the suggestion text.
            return new MenuItem() { Header = header, Command = command, CommandParameter = header, CommandTarget = target, Tag = "S" };
        }

        private static void ClearSpellCheckMenuItems(ContextMenu menu)
        {
            if (menu != null)
            {
                // Matches are copied into a list first, because Items cannot be changed while it
                // is being enumerated.
                List<object> items = menu.Items.Cast<object>().Where(i =>
                    (i is MenuItem && (i as MenuItem).Tag != null && (i as MenuItem).Tag.ToString() == "S") ||
                    (i is Separator && (i as Separator).Tag != null && (i as Separator).Tag.ToString() == "S")).ToList();
                items.ForEach(i => menu.Items.Remove(i));
            }
        }

        internal struct Word
        {
            public int Start;
            public int Length;
            private string text;

            public string Text
            {
                get { return text; }
                // Subtracts the number of leading spaces removed from Start, then trims both ends
                // and sets Length to the trimmed length; for example "  ab" with Start 5 gives
                // Text "ab", Start 3, Length 2.
                set
                {
                    text = value;
                    int originalLength = text.Length;
                    text = text.TrimStart(' ');
                    Start -= originalLength - text.Length;
                    text = text.Trim();
                    Length = text.Length;
                }
            }

            public override string ToString()
            {
                // Produces text like "abc (4)3": the text, Start in brackets, then Length.
                return string.Format("{0} ({1}){2}", Text, Start, Length);
            }

            public static int GetWordStart(ref string Text, int position)
            {
                // An empty text gives 0; a position at the very end is moved back one character.
                if (!(Text.Length > 0))
                {
                    return 0;
                }
                if (position == Text.Length)
                {
                    position--;
                }
                int start = position;
                // If the caret sits just after a word, on a space or punctuation mark, step back
                // once into the word. In "hi there", position 2 becomes 1 and the scan returns 0.
                // If that neighbour is also a non-word character, start stays on it and the
                // resulting word is empty.
                if (start >= 0 && !char.IsLetterOrDigit(Text[start]) && start > 0)
                {
                    start--;
                }
                for (int i = start; i >= 0; i--)
                {
                    char ch = Text[i];
                    if (!CheckCharBelongsToWord(ch))
                    {
                        break;
                    }
                    start = i;
                }
                return start;
            }

            public static int GetWordEnd(ref string Text, int position)
            {
                int end = Text.Length;
                // Returns the index of the first non-word character at or after position, or
                // Text.Length if the word runs to the end.
                for (int i = position; i < Text.Length && Text.Length > 0 && i >= 0; i++)
                {
                    char ch = Text[i];
                    if (!CheckCharBelongsToWord(ch))
                    {
                        end = i;
                        break;
                    }
                }
                return end;
            }

            private static bool CheckCharBelongsToWord(char ch)
            {
                // Only letters and digits count as word characters, so apostrophes and hyphens
                // split words.
                return char.IsLetterOrDigit(ch) && !char.IsPunctuation(ch);
            }

            /// <summary>
            /// Traced for "hi there" at position 8: the start scan gives 3, the end scan gives 8,
            /// so Length is 5 and Text is "there". The Text setter then trims and sets Length
            /// again.
            /// </summary>
            public static Word GetWordFromPosition(string Text, int position)
            {
                Word word = default(Word);
                word.Start = GetWordStart(ref Text, position);
                word.Length = GetWordEnd(ref Text, word.Start) - word.Start;
                word.Text = Text.Substring(word.Start, word.Length).Replace("\n", "");
                return word;
            }

            internal void Reset()
            {
                Start = 0;
                Length = 0;
                text = "";
            }
        }
    }
}
