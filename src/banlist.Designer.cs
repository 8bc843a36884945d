namespace Mini_CalreRel
{
    public partial class banlist : System.Windows.Forms.Form
    {

    }
}
