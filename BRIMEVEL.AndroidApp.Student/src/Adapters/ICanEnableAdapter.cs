namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    /// <summary>
    /// A list whose rows take taps only while Enabled; PaymentHelper turns it off while a payment
    /// runs.
    /// </summary>
    public interface ICanEnableAdapter
    {
        bool Enabled { get; set; }
    }
}
