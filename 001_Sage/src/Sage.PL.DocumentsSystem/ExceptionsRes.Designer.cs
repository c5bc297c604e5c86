namespace Sage.PL.DocumentsSystem {
   
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExceptionsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionsRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.PL.DocumentsSystem.ExceptionsRes", typeof(ExceptionsRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CannotChangeDictionaryId {
            get {
                return ResourceManager.GetString("CannotChangeDictionaryId", resourceCulture);
            }
        }
        
        internal static string CannotChangeDocumentsTypeId {
            get {
                return ResourceManager.GetString("CannotChangeDocumentsTypeId", resourceCulture);
            }
        }

        internal static string DocumentTypeMismatch {
            get {
                return ResourceManager.GetString("DocumentTypeMismatch", resourceCulture);
            }
        }
        
        internal static string IsNotArchiveDocument {
            get {
                return ResourceManager.GetString("IsNotArchiveDocument", resourceCulture);
            }
        }
        
        internal static string IsNotForeignOrderDocument {
            get {
                return ResourceManager.GetString("IsNotForeignOrderDocument", resourceCulture);
            }
        }
        
        internal static string IsNotPurchaseDocument {
            get {
                return ResourceManager.GetString("IsNotPurchaseDocument", resourceCulture);
            }
        }
        
        internal static string IsNotSaleDocument {
            get {
                return ResourceManager.GetString("IsNotSaleDocument", resourceCulture);
            }
        }
        
        internal static string IsNotSendingInvoicesAgreementDocument {
            get {
                return ResourceManager.GetString("IsNotSendingInvoicesAgreementDocument", resourceCulture);
            }
        }
        
        internal static string IsNotUnknownDocument {
            get {
                return ResourceManager.GetString("IsNotUnknownDocument", resourceCulture);
            }
        }

		internal static string ItsNotZusDeclaration {
            get {
                return ResourceManager.GetString("ItsNotZusDeclaration", resourceCulture);
            }
        }

		internal static string ItsNotZusDeclarationTypeGuid {
            get {
                return ResourceManager.GetString("ItsNotZusDeclarationTypeGuid", resourceCulture);
            }
        }
    }
}
