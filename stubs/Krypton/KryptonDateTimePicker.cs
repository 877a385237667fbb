// Stand-in for the Krypton Toolkit date picker (not served by a registry): the WinForms picker
// already has the Value, Text and ValueChanged that 014's DateTimePicker uses.
namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonDateTimePicker : System.Windows.Forms.DateTimePicker
    {
    }
}
