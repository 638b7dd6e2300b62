// Stand-in for the app store's billing service, not its code: it answers every purchase unpaid.
// Only a test's own call to AnswerPaidForTests makes it answer paid.
namespace Billing;

public static class BillingService {
    private static bool answerPaid;

    /// <summary>Asks the store to charge for the product; true when it is paid.</summary>
    public static bool Purchase(string _productId) => answerPaid;

    public static void AnswerPaidForTests(bool _paid) => answerPaid = _paid;
}
