namespace Resto.Front.Api.PrivatBankPlugin.Res
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resource
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Resto.Front.Api.PrivatBankPlugin.Res.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CheckingTheConnection
        {
            get { return ResourceManager.GetString("CheckingTheConnection", resourceCulture); }
        }

        internal static string EnterRRNMakeRefund
        {
            get { return ResourceManager.GetString("EnterRRNMakeRefund", resourceCulture); }
        }

        internal static string ErrorWhenReturningTheOrder
        {
            get { return ResourceManager.GetString("ErrorWhenReturningTheOrder", resourceCulture); }
        }

        internal static string FailedToConnectToTerminal
        {
            get { return ResourceManager.GetString("FailedToConnectToTerminal", resourceCulture); }
        }

        internal static string NotSuccessful
        {
            get { return ResourceManager.GetString("NotSuccessful", resourceCulture); }
        }

        internal static string PaymentError
        {
            get { return ResourceManager.GetString("PaymentError", resourceCulture); }
        }

        internal static string Report
        {
            get { return ResourceManager.GetString("Report", resourceCulture); }
        }

        internal static string RRNMustConsist
        {
            get { return ResourceManager.GetString("RRNMustConsist", resourceCulture); }
        }

        internal static string Successfully
        {
            get { return ResourceManager.GetString("Successfully", resourceCulture); }
        }
    }
}
