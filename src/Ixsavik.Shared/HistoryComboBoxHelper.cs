using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Ixsavik.Shared;

/// <summary>
/// Keeps the history of an editable combo box: the most recent text first, without repeats.
/// </summary>
public static class HistoryComboBoxHelper
{
    public static void Attach(ComboBox comboBox, ObservableCollection<string> history, int max)
    {
        comboBox.ItemsSource = history;
        // IsKeyboardFocusWithin covers the edit box and the drop-down, so the text is recorded
        // only when the focus leaves the combo box as a whole.
        comboBox.IsKeyboardFocusWithinChanged += (_, e) =>
        {
            if (!(bool)e.NewValue)
            {
                UpdateHistory(comboBox, history, max);
            }
        };
    }

    public static void UpdateHistory(ComboBox comboBox, ObservableCollection<string> history, int max)
    {
        // Moving the selected item within the history can change the combo's text, so the text is
        // read first and put back afterwards.
        string text = comboBox.Text;
        AddToHistory(history, text, max);
        comboBox.Text = text;
    }

    public static void AddToHistory(ObservableCollection<string> history, string text, int max)
    {
        if (text.Length == 0)
        {
            return;
        }
        history.Remove(text);
        history.Insert(0, text);
        while (history.Count > max)
        {
            history.RemoveAt(history.Count - 1);
        }
    }

    public static void Clear(ComboBox comboBox, ObservableCollection<string> history)
    {
        string text = comboBox.Text;
        history.Clear();
        comboBox.Text = text;
    }

    public static void SetMaxLength(ComboBox comboBox, int length)
    {
        // The edit box is part of the combo's template, so the template must be applied first.
        comboBox.ApplyTemplate();
        if (comboBox.Template.FindName("PART_EditableTextBox", comboBox) is TextBox textBox)
        {
            textBox.MaxLength = length;
        }
    }
}
