// Stand-in of the front program's side of its plug-in API: plain implementations that the front
// stand-in (stubs/Front) and the tests hand to the plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.Host
{
    public class TextLog : ILog
    {
        private readonly TextWriter writer;

        public TextLog(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Info(string message) => Write("INFO", message);
        public void InfoFormat(string format, params object[] args) => Write("INFO", string.Format(format, args));
        public void Warn(string message) => Write("WARN", message);
        public void Error(string message) => Write("ERROR", message);

        private void Write(string level, string message)
        {
            lock (writer)
            {
                writer.WriteLine($"{DateTime.Now:HH:mm:ss} {level} {message}");
                writer.Flush();
            }
        }
    }

    public class OperationService : IOperationService
    {
        private readonly List<IPointOfSale> pointsOfSale;

        public List<IPaymentProcessor> PaymentSystems { get; } = new List<IPaymentProcessor>();
        public List<(string Message, string Source, TimeSpan Duration)> ErrorMessages { get; } = new List<(string, string, TimeSpan)>();

        public OperationService(IEnumerable<string> pointOfSaleNames)
        {
            pointsOfSale = pointOfSaleNames.Select(name => (IPointOfSale)new PointOfSale(name)).ToList();
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            PaymentSystems.Add(paymentProcessor);
            return new Registration(() => PaymentSystems.Remove(paymentProcessor));
        }

        public IEnumerable<IPointOfSale> GetHostTerminalPointsOfSale() => pointsOfSale;

        public void AddErrorMessage(string message, string source, TimeSpan duration) => ErrorMessages.Add((message, source, duration));

        private class Registration : IDisposable
        {
            private Action remove;

            public Registration(Action remove)
            {
                this.remove = remove;
            }

            public void Dispose()
            {
                remove?.Invoke();
                remove = null;
            }
        }
    }

    public class PointOfSale : IPointOfSale
    {
        public PointOfSale(string name)
        {
            Name = name;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; }
        public IConception Conception => null;
    }

    public class Order : IOrder
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public class User : IUser
    {
        public User(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PaymentDataContext : IPaymentDataContext
    {
        public object RollbackData { get; private set; }
        public string CustomData { get; private set; }

        public void SetRollbackData(object data) => RollbackData = data;
        public object GetRollbackData() => RollbackData;
        public void SetCustomData(string data) => CustomData = data;
    }

    /// <summary>Prints each line of a slip as text.</summary>
    public class ReceiptPrinter : IReceiptPrinter
    {
        private readonly TextWriter writer;

        public ReceiptPrinter(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Print(ReceiptSlip slip)
        {
            foreach (var line in slip.Doc.Elements())
            {
                writer.WriteLine(line.Value);
            }
        }
    }

    /// <summary>The keyboard gives the next line the cashier types; null at the end of input.</summary>
    public class ViewManager : IViewManager
    {
        private readonly TextReader input;

        public ViewManager(TextReader input)
        {
            this.input = input;
        }

        /// <summary>
        /// Reads the next input line and ignores the caption, the initial text, the multiline flag
        /// and maxLength, unlike the front's on-screen keyboard. A line longer than maxLength comes
        /// back whole.
        /// </summary>
        public string ShowKeyboard(string caption, string initialText, bool isMultiline, int maxLength) => input.ReadLine();
    }
}
