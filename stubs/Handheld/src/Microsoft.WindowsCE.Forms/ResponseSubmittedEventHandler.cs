// Stand-in for Microsoft.WindowsCE.Forms.ResponseSubmittedEventHandler (not the product's code).
namespace Microsoft.WindowsCE.Forms
{
    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);
}
