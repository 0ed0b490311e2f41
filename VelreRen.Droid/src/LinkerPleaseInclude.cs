using Android.App;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Widget;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace VelreRen.Droid
{
    /// <summary> Linker please include. </summary>
    public class LinkerPleaseInclude
    {
        /// <summary> Includes the given button. </summary>
        /// <param name="button"> The button. </param>
        public void Include(Button button)
        {
            // Bindings reach these members by reflection, so touching them here keeps the linker
            // from stripping them. The interpolation reads the getter and calls the setter, so
            // both accessors are kept.
            button.Click += (s, e) =>
                {
                    button.Text = $"{button.Text}";
                };
        }

        /// <summary> Includes the given check box. </summary>
        /// <param name="checkBox"> The check box. </param>
        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) =>
                {
                    // The toggle keeps both the Checked getter and setter along with the
                    // CheckedChange event.
                    checkBox.Checked = !checkBox.Checked;
                };
        }

        /// <summary> Includes the given switch. </summary>
        /// <param name="switch"> The switch. </param>
        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) =>
                {
                    @switch.Checked = !@switch.Checked;
                };
        }

        /// <summary> Includes the given view. </summary>
        /// <param name="view"> The view. </param>
        public void Include(Android.Views.View view)
        {
            view.Click += (s, e) =>
                {
                    view.ContentDescription = $"{view.ContentDescription}";
                };
        }

        /// <summary> Includes the given text. </summary>
        /// <param name="text"> The text. </param>
        public void Include(TextView text)
        {
            text.AfterTextChanged += (sender, args) =>
                {
                    text.Text = $"{text.Text}";
                };

            // Hint and Error are touched in both directions for bindings that target them.
            text.Hint = $"{text.Hint}";
            text.Error = $"{text.Error}";
            text.Click += (s, e) =>
                {
                    text.Text = $"{text.Text}";
                };
        }

        /// <summary> Includes the given text. </summary>
        /// <param name="text"> The text. </param>
        public void Include(TextInputLayout text)
        {
            text.Hint = $"{text.Hint}";
            // EditText is reached here so that its AfterTextChanged event and Text property are
            // kept as well.
            text.EditText.AfterTextChanged += (sender, args) =>
                {
                    text.EditText.Text = $"{text.EditText.Text}";
                };

            text.Error = $"{text.Error}";
        }

        /// <summary> Includes the given text. </summary>
        /// <param name="text"> The text. </param>
        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) =>
                {
                    text.Text = $"{text.Text}";
                };
            text.Hint = $"{text.Hint}";
        }

        /// <summary> Includes the given compound button. </summary>
        /// <param name="cb"> The cb. </param>
        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) =>
            {
                cb.Checked = !cb.Checked;
            };
        }

        /// <summary> Includes the given seek bar. </summary>
        /// <param name="sb"> The seek bar. </param>
        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) =>
                {
                    // The += both reads and writes Progress, keeping both accessors.
                    sb.Progress += 1;
                };
        }

        /// <summary> Includes the given activity. </summary>
        /// <param name="act"> The activity. </param>
        public void Include(Activity act)
        {
            // Keeps the Title accessors on the activity.
            act.Title = $"{act.Title}";
        }

        /// <summary> Includes the given changed. </summary>
        /// <param name="changed"> The changed. </param>
        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
                {
                    // Reads every event-argument property that collection bindings use, so none of
                    // them is removed.
                    var t = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
                };
        }

        /// <summary> Includes the given command. </summary>
        /// <param name="command"> The command. </param>
        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
                {
                    // Keeps CanExecute and Execute, which command bindings call, along with the
                    // CanExecuteChanged event.
                    if (command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                };
        }
        /// <summary>
        /// Keeps PropertyChanged and PropertyName, which property bindings rely on.
        /// </summary>
        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) =>
                {
                    var s = $"{e.PropertyName}";
                };
        }
    }
}
