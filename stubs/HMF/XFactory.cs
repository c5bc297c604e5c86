// Stand-in for the native HMF host's object model that its XFactory gives (late-bound COM objects: XParams, BDz, BMg, BUzytkownik, BFunkcja, IdRows, …).
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using Sage.PL.Common;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    /// <summary>A host object: it keeps the members set on it; a member never set is an empty host object, which converts to 0 (or an empty string).</summary>
    public class HostObject : DynamicObject
    {
        private readonly Dictionary<string, object> members = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal object this[string name]
        {
            get
            {
                if (!members.TryGetValue(name, out var value))
                    members[name] = value = new HostObject();
                return value;
            }
            set => members[name] = value;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            result = binder.Type == typeof(string) ? "" : binder.Type.IsValueType ? Activator.CreateInstance(binder.Type) : null;
            return true;
        }

        /// <summary>A function of the host that the program does not call on its jobs gives an empty host object.</summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = new HostObject();
            return true;
        }

        /// <summary>The host's record of a kind (BDz, BMg, …) with its id.</summary>
        internal static HostObject Record(object id) => new HostObject { ["id"] = id };
    }

    /// <summary>The host's XFactory: its current department and inventory are its members dzial and magazyn.</summary>
    public class HostXFactory : HostObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            switch (binder.Name)
            {
                case "NewObject":
                    result = (string)args[0] switch { "BUzytkownik" => new HostUser(), "BFunkcja" => new HostFunctions(), "IdRows" => new HostIdRows(), _ => new HostObject() };
                    return true;
                case "GetObject":
                    result = Record(((HostObject)args[1])["id"]);
                    return true;
            }
            return base.TryInvokeMember(binder, args, out result);
        }
    }

    /// <summary>The host's user (BUzytkownik): Load("kod='…'") takes the user's defaults from the company database's rows (Login, DepartmentId, InventoryId, PaymentFormId, RegistryId).</summary>
    public class HostUser : HostObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            if (binder.Name != "Load")
                return base.TryInvokeMember(binder, args, out result);
            var login = Regex.Match((string)args[0], "^kod='(.*)'$").Groups[1].Value.Replace("''", "'");
            var users = CompanyDatabase.Table<(string Login, int DepartmentId, int InventoryId, int PaymentFormId, int RegistryId)>()
                .Where(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var user in users)
            {
                this["dzial"] = Record(user.DepartmentId);
                this["magazyn"] = Record(user.InventoryId);
                this["formaPl"] = Record(user.PaymentFormId);
                this["rejestr"] = Record(user.RegistryId);
            }
            // The host's code: 0 when the user is loaded.
            result = users.Count > 0 ? 0 : -1;
            return true;
        }
    }

    /// <summary>The host's document functions (BFunkcja): each keeps its command line in the company database's rows (Function, CommandLine) and answers as the host does when it has done it.</summary>
    public class HostFunctions : HostObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            switch (binder.Name)
            {
                // The document may be edited; the document is issued.
                case "CanEditDocument":
                case "WystawDokument":
                    result = 1;
                    break;
                // The warehouse or trade documents are made: their ids come in the IdRows, none here, as the host's warehouse documents are not here.
                case "UtworzDokumentMg":
                case "UtworzHandlowyDoMG":
                    result = 0;
                    break;
                default:
                    return base.TryInvokeMember(binder, args, out result);
            }
            CompanyDatabase.Table<(string Function, string CommandLine)>().Add((binder.Name, (string)args[0]));
            return true;
        }
    }

    /// <summary>The host's list of ids (IdRows) that a document function fills with the documents it made, read from 1.</summary>
    public class HostIdRows : HostObject
    {
        private readonly List<HostObject> rows = new List<HostObject>();

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            switch (binder.Name)
            {
                case "Count":
                    result = rows.Count;
                    return true;
                case "item":
                    result = rows[(int)args[0] - 1];
                    return true;
            }
            return base.TryInvokeMember(binder, args, out result);
        }
    }
}
