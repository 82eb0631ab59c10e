// Stand-in for the analytics and billing kit: DC5 and DC101 print; RequestPayment answers unpaid,
// raising PaymentComplete with "<id>,Error". Only a test's own call may make it answer "<id>,Success".
using System;

public class HEGameLibEventArgs : EventArgs
{
    public string Message { get; private set; }

    public HEGameLibEventArgs(string message) { Message = message; }
}

public static class HEGspKit
{
    static bool s_AnswerPaid;

    public static EventHandler<HEGameLibEventArgs> PaymentComplete;

    public static void InitGspKitModel() { }

    public static void DC5(int value) { Console.WriteLine("analytics: DC5 " + value); }

    public static void DC101(string category, string action, string label = "")
    {
        Console.WriteLine("analytics: " + category + " " + action);
    }

    public static void RequestPayment(string productId)
    {
        string message = productId + (s_AnswerPaid ? ",Success" : ",Error");
        Console.WriteLine("payment: " + message);
        if (PaymentComplete != null) PaymentComplete(null, new HEGameLibEventArgs(message));
    }

    /// <summary>For a test's own call only: the next payments answer paid.</summary>
    public static void AnswerPaidForTest(bool paid) { s_AnswerPaid = paid; }
}
