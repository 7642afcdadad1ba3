// Stand-in for MaterialSkin, which no package registry here serves: MaterialForm is a plain Windows Forms Form.
namespace MaterialSkin.Controls
{
    /// <summary>
    /// Unlike MaterialSkin's form, draws no Material title bar.
    /// </summary>
    public class MaterialForm : System.Windows.Forms.Form
    {
    }
}
