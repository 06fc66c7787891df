/*
 * Maps XAML type and member names to runtime metadata for this library's controls, so the XAML
 * framework can create them and read or set their properties. XamlMetaDataProvider is the entry
 * point: on its first lookup it builds one XamlTypeInfoProvider and hands every later request to
 * it. That provider resolves a name or CLR type to an index in two parallel tables, builds the
 * matching type object in a switch on that index, and caches it under both its name and its type.
 * Member lookups by long name are built and cached the same way, with delegates that cast the
 * instance and read or write the property.
 */
namespace Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo
{
    /// <summary>
    /// Public entry point for metadata lookups; both GetXamlType overloads forward to one lazily
    /// created provider, so they share one set of caches.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks","4.0.0.0")]
    public sealed class XamlMetaDataProvider : global::Windows.UI.Xaml.Markup.IXamlMetadataProvider
    {
        /// <summary>
        /// Null until the first GetXamlType call of either overload; after that the same provider
        /// and its caches serve every lookup.
        /// </summary>
        private global::Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo.XamlTypeInfoProvider _provider;
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlType(global::System.Type type)
        {
            if(_provider == null)
            {
                _provider = new global::Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo.XamlTypeInfoProvider();
            }
            // Yields null for a type not listed in the provider's tables.
            return _provider.GetXamlTypeByType(type);
        }
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlType(string fullName)
        {
            if(_provider == null)
            {
                _provider = new global::Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo.XamlTypeInfoProvider();
            }
            // The name must match a table entry exactly; a null or empty name yields null.
            return _provider.GetXamlTypeByName(fullName);
        }
        public global::Windows.UI.Xaml.Markup.XmlnsDefinition[] GetXmlnsDefinitions()
        {
            // No XML namespace definitions are declared, so an empty array is returned rather than
            // null.
            return new global::Windows.UI.Xaml.Markup.XmlnsDefinition[0];
        }
    }
}
namespace Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo
{
    /// <summary>
    /// Holds the lookup tables and three caches; once a type object has been built it is found in
    /// the cache before any table search, so it is not built again.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks","4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlTypeInfoProvider
    {
        /// <summary>
        /// Parallel tables filled by InitTypeTables: the name and the CLR type at the same index
        /// describe the same type, and that index is also the case number in CreateXamlType.
        /// </summary>
        private string[] _typeNameTable;
        private global::System.Type[] _typeTable;
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            global::Windows.UI.Xaml.Markup.IXamlType xamlType;
            // On a miss TryGetValue sets xamlType to null, which is what gets returned if the type
            // is also absent from the table.
            if ( _xamlTypeCacheByType.TryGetValue( type, out xamlType ) )
            {
                return xamlType;
            }
            // A miss costs a linear scan of the 13-entry table, and -1 means the type is unknown;
            // failures are not cached, so asking again for an unknown type scans again.
            int typeIndex = LookupTypeIndexByType(type);
            if (typeIndex != -1)
            {
                xamlType = CreateXamlType(typeIndex);
            }
            if (xamlType != null)
            {
                // Both caches are filled together, keyed by the built object's own FullName and
                // UnderlyingType, so a later lookup by either key hits; because they are only ever
                // filled together, a miss in one means a miss in the other and Dictionary.Add does
                // not meet an existing key.
                _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
            }
            return xamlType;
        }
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            // Checked before the cache because Dictionary.TryGetValue throws on a null key.
            if (string.IsNullOrEmpty(typeName)) 
            {
                return null;
            }
            global::Windows.UI.Xaml.Markup.IXamlType xamlType;
            if ( _xamlTypeCacheByName.TryGetValue( typeName, out xamlType ) )
            {
                return xamlType;
            }
            // The comparison is ordinal and case-sensitive, and system types are listed under
            // short names, so "Boolean" resolves while "System.Boolean" returns null.
            int typeIndex = LookupTypeIndexByName(typeName);
            if (typeIndex != -1)
            {
                xamlType = CreateXamlType(typeIndex);
            }
            if (xamlType != null)
            {
                _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
            }
            return xamlType;
        }
        /// <summary>
        /// A long name is the declaring type's full name, a dot and the member name, for example
        /// Evsanix.BarcodePicker.BarcodePicker.BeepEnabled, matched against the cases in
        /// CreateXamlMember.
        /// </summary>
        public global::Windows.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName)) 
            {
                return null;
            }
            global::Windows.UI.Xaml.Markup.IXamlMember xamlMember;
            if ( _xamlMembers.TryGetValue( longMemberName, out xamlMember ) )
            {
                return xamlMember;
            }
            // Unknown names give null and are not cached, so each repeat goes through the switch
            // again.
            xamlMember = CreateXamlMember(longMemberName);
            if (xamlMember != null)
            {
                _xamlMembers.Add(longMemberName, xamlMember);
            }
            return xamlMember;
        }
        /// <summary>
        /// Both arrays must keep the same length and order; adding a type means growing both,
        /// adding a CreateXamlType case with the same index, and keeping the numbers in the
        /// Activate_ helper names in step.
        /// </summary>
        private void InitTypeTables()
        {
            _typeNameTable = new string[13];
            _typeNameTable[0] = "Evsanix.BarcodePicker.DefaultStyles";
            _typeNameTable[1] = "Windows.UI.Xaml.ResourceDictionary";
            _typeNameTable[2] = "Object";
            _typeNameTable[3] = "Evsanix.BarcodePicker.BarcodePicker";
            _typeNameTable[4] = "Windows.UI.Xaml.Controls.UserControl";
            _typeNameTable[5] = "System.Windows.Input.ICommand";
            _typeNameTable[6] = "Evsanix.BarcodePicker.ScanOverlay";
            _typeNameTable[7] = "Windows.UI.Xaml.Controls.Panel";
            _typeNameTable[8] = "Boolean";
            _typeNameTable[9] = "Evsanix.BarcodePicker.CameraIcon";
            _typeNameTable[10] = "Evsanix.BarcodePicker.TorchIcon";
            _typeNameTable[11] = "Evsanix.BarcodePicker.EvsanixLogo";
            _typeNameTable[12] = "Windows.Foundation.Size";
            _typeTable = new global::System.Type[13];
            _typeTable[0] = typeof(global::Evsanix.BarcodePicker.DefaultStyles);
            _typeTable[1] = typeof(global::Windows.UI.Xaml.ResourceDictionary);
            _typeTable[2] = typeof(global::System.Object);
            _typeTable[3] = typeof(global::Evsanix.BarcodePicker.BarcodePicker);
            _typeTable[4] = typeof(global::Windows.UI.Xaml.Controls.UserControl);
            _typeTable[5] = typeof(global::System.Windows.Input.ICommand);
            _typeTable[6] = typeof(global::Evsanix.BarcodePicker.ScanOverlay);
            _typeTable[7] = typeof(global::Windows.UI.Xaml.Controls.Panel);
            _typeTable[8] = typeof(global::System.Boolean);
            _typeTable[9] = typeof(global::Evsanix.BarcodePicker.CameraIcon);
            _typeTable[10] = typeof(global::Evsanix.BarcodePicker.TorchIcon);
            _typeTable[11] = typeof(global::Evsanix.BarcodePicker.EvsanixLogo);
            _typeTable[12] = typeof(global::Windows.Foundation.Size);
        }
        private int LookupTypeIndexByName(string typeName)
        {
            // Either lookup initializes both tables, since InitTypeTables fills the name and type
            // arrays together.
            if(_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if(0 == string.CompareOrdinal(_typeNameTable[i], typeName))
                {
                    return i;
                }
            }
            return -1;
        }
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if(_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                // Exact Type equality: a derived type does not match its base's entry, so only the
                // 13 listed types resolve.
                if(type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Activator delegates for the types that can be constructed from markup; the number in
        /// each name is the type's table index.
        /// </summary>
        private object Activate_0_DefaultStyles() { return new global::Evsanix.BarcodePicker.DefaultStyles(); }
        private object Activate_3_BarcodePicker() { return new global::Evsanix.BarcodePicker.BarcodePicker(); }
        private object Activate_6_ScanOverlay() { return new global::Evsanix.BarcodePicker.ScanOverlay(); }
        private object Activate_9_CameraIcon() { return new global::Evsanix.BarcodePicker.CameraIcon(); }
        private object Activate_10_TorchIcon() { return new global::Evsanix.BarcodePicker.TorchIcon(); }
        private object Activate_11_EvsanixLogo() { return new global::Evsanix.BarcodePicker.EvsanixLogo(); }
        /// <summary>
        /// Adds a keyed entry to a DefaultStyles instance through its IDictionary&lt;object,
        /// object&gt; interface; an instance that does not implement it makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private void MapAdd_0_DefaultStyles(object instance, object key, object item)
        {
                ((global::System.Collections.Generic.IDictionary<object, object>)instance).Add((global::System.Object)key, (global::System.Object)item);
        }
        /// <summary>
        /// An index outside 0 to 12 throws IndexOutOfRangeException on the table reads before the
        /// switch is reached; inside that range every index has a case.
        /// </summary>
        private global::Windows.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];
            switch (typeIndex)
            {
            case 0:
                {
                    XamlUserType userType0;
                    // The base type is resolved through GetXamlTypeByName first, so it is built
                    // and cached before this type; looking up DefaultStyles, for example, also
                    // caches ResourceDictionary at index 1.
                    userType0 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.ResourceDictionary"));
                    userType0.Activator = Activate_0_DefaultStyles;
                    userType0.DictionaryAdd = MapAdd_0_DefaultStyles;
                    userType0.SetIsLocalType();
                    xamlType = userType0;
                }
                break;
            case 1:
                {
                    // Framework and system types carry only their name and CLR type, with no
                    // activator and no registered members.
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            case 2:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            case 3:
                {
                    XamlUserType userType3;
                    userType3 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                    userType3.Activator = Activate_3_BarcodePicker;
                    // These four names are the only members registered for BarcodePicker; each
                    // needs a matching long-name case in CreateXamlMember.
                    userType3.AddMemberName("FailedCommand");
                    userType3.AddMemberName("ScanOverlay");
                    userType3.AddMemberName("BeepEnabled");
                    userType3.AddMemberName("DidScanCommand");
                    userType3.SetIsLocalType();
                    xamlType = userType3;
                }
                break;
            case 4:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            case 5:
                {
                    XamlUserType userType5;
                    // ICommand gets no base type and no activator; it is listed because
                    // FailedCommand and DidScanCommand are typed as ICommand, and it is flagged as
                    // a return-type stub.
                    userType5 = new XamlUserType(this, typeName, type, null);
                    userType5.SetIsReturnTypeStub();
                    xamlType = userType5;
                }
                break;
            case 6:
                {
                    XamlUserType userType6;
                    userType6 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.Panel"));
                    userType6.Activator = Activate_6_ScanOverlay;
                    userType6.SetIsLocalType();
                    xamlType = userType6;
                }
                break;
            case 7:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            case 8:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            case 9:
                {
                    XamlUserType userType9;
                    userType9 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                    userType9.Activator = Activate_9_CameraIcon;
                    userType9.SetIsLocalType();
                    xamlType = userType9;
                }
                break;
            case 10:
                {
                    XamlUserType userType10;
                    userType10 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                    userType10.Activator = Activate_10_TorchIcon;
                    userType10.SetIsLocalType();
                    xamlType = userType10;
                }
                break;
            case 11:
                {
                    XamlUserType userType11;
                    userType11 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                    userType11.Activator = Activate_11_EvsanixLogo;
                    // LogoSize is the only member registered for EvsanixLogo.
                    userType11.AddMemberName("LogoSize");
                    userType11.SetIsLocalType();
                    xamlType = userType11;
                }
                break;
            case 12:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;
            }
            return xamlType;
        }
        /// <summary>
        /// Getter and setter pairs handed to XamlMember: each casts the untyped instance to the
        /// declaring control, so an instance of another type throws InvalidCastException.
        /// </summary>
        private object get_0_BarcodePicker_FailedCommand(object instance)
        {
            return (object) ((global::Evsanix.BarcodePicker.BarcodePicker)instance).FailedCommand;
        }
        /// <summary>
        /// A null value passes the ICommand cast unchanged and clears the command.
        /// </summary>
        private void set_0_BarcodePicker_FailedCommand(object instance, object Value)
        {
            ((global::Evsanix.BarcodePicker.BarcodePicker)instance).FailedCommand = (global::System.Windows.Input.ICommand) Value;
        }
        private object get_1_BarcodePicker_ScanOverlay(object instance)
        {
            return (object) ((global::Evsanix.BarcodePicker.BarcodePicker)instance).ScanOverlay;
        }
        private void set_1_BarcodePicker_ScanOverlay(object instance, object Value)
        {
            ((global::Evsanix.BarcodePicker.BarcodePicker)instance).ScanOverlay = (global::Evsanix.BarcodePicker.ScanOverlay) Value;
        }
        private object get_2_BarcodePicker_BeepEnabled(object instance)
        {
            return (object) ((global::Evsanix.BarcodePicker.BarcodePicker)instance).BeepEnabled;
        }
        /// <summary>
        /// The cast unboxes the value, so null throws NullReferenceException and a boxed value of
        /// another type throws InvalidCastException.
        /// </summary>
        private void set_2_BarcodePicker_BeepEnabled(object instance, object Value)
        {
            ((global::Evsanix.BarcodePicker.BarcodePicker)instance).BeepEnabled = (global::System.Boolean) Value;
        }
        private object get_3_BarcodePicker_DidScanCommand(object instance)
        {
            return (object) ((global::Evsanix.BarcodePicker.BarcodePicker)instance).DidScanCommand;
        }
        private void set_3_BarcodePicker_DidScanCommand(object instance, object Value)
        {
            ((global::Evsanix.BarcodePicker.BarcodePicker)instance).DidScanCommand = (global::System.Windows.Input.ICommand) Value;
        }
        /// <summary>
        /// Only a getter exists for LogoSize; CreateXamlMember marks the member read-only and
        /// assigns no setter.
        /// </summary>
        private object get_4_EvsanixLogo_LogoSize(object instance)
        {
            return (object) ((global::Evsanix.BarcodePicker.EvsanixLogo)instance).LogoSize;
        }
        /// <summary>
        /// Builds a member object for one of five known long names; any other name leaves
        /// xamlMember null. The type string given to each XamlMember matches an entry in
        /// _typeNameTable.
        /// </summary>
        private global::Windows.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;
            switch (longMemberName)
            {
            case "Evsanix.BarcodePicker.BarcodePicker.FailedCommand":
                {
                    XamlUserType userType;
                    userType = (XamlUserType)GetXamlTypeByName("Evsanix.BarcodePicker.BarcodePicker");
                    xamlMember = new XamlMember(this, "FailedCommand", "System.Windows.Input.ICommand");
                    // FailedCommand, ScanOverlay and DidScanCommand are flagged as dependency
                    // properties; BeepEnabled and LogoSize are not.
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_0_BarcodePicker_FailedCommand;
        
                    xamlMember.Setter = set_0_BarcodePicker_FailedCommand;
                }
                break;
            case "Evsanix.BarcodePicker.BarcodePicker.ScanOverlay":
                {
                    XamlUserType userType;
                    userType = (XamlUserType)GetXamlTypeByName("Evsanix.BarcodePicker.BarcodePicker");
                    xamlMember = new XamlMember(this, "ScanOverlay", "Evsanix.BarcodePicker.ScanOverlay");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_1_BarcodePicker_ScanOverlay;
        
                    xamlMember.Setter = set_1_BarcodePicker_ScanOverlay;
                }
                break;
            case "Evsanix.BarcodePicker.BarcodePicker.BeepEnabled":
                {
                    XamlUserType userType;
                    userType = (XamlUserType)GetXamlTypeByName("Evsanix.BarcodePicker.BarcodePicker");
                    xamlMember = new XamlMember(this, "BeepEnabled", "Boolean");
                    xamlMember.Getter = get_2_BarcodePicker_BeepEnabled;
        
                    xamlMember.Setter = set_2_BarcodePicker_BeepEnabled;
                }
                break;
            case "Evsanix.BarcodePicker.BarcodePicker.DidScanCommand":
                {
                    XamlUserType userType;
                    userType = (XamlUserType)GetXamlTypeByName("Evsanix.BarcodePicker.BarcodePicker");
                    xamlMember = new XamlMember(this, "DidScanCommand", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_3_BarcodePicker_DidScanCommand;
        
                    xamlMember.Setter = set_3_BarcodePicker_DidScanCommand;
                }
                break;
            case "Evsanix.BarcodePicker.EvsanixLogo.LogoSize":
                {
                    XamlUserType userType;
                    userType = (XamlUserType)GetXamlTypeByName("Evsanix.BarcodePicker.EvsanixLogo");
                    xamlMember = new XamlMember(this, "LogoSize", "Windows.Foundation.Size");
                    xamlMember.Getter = get_4_EvsanixLogo_LogoSize;
                    // No setter is assigned here, in line with the read-only flag.
                    xamlMember.SetIsReadOnly();
                }
                break;
            }
            return xamlMember;
        }
        /// <summary>
        /// The caches are created with the provider instance, so they exist before any lookup;
        /// entries are added but never removed.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByName = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType>();
        private global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByType = new global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType>();
        private global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember> _xamlMembers = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember>();
    }
}
namespace Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo
{
        /// <summary>
        /// Describes framework and system types by name and CLR type only: those two properties
        /// return the stored values, while every other member throws NotImplementedException. All
        /// of them are virtual, so a subclass can override them.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks","4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal class XamlSystemBaseType : global::Windows.UI.Xaml.Markup.IXamlType
        {
            string _fullName;
            global::System.Type _underlyingType;
            public XamlSystemBaseType(string fullName, global::System.Type underlyingType)
            {
                _fullName = fullName;
                _underlyingType = underlyingType;
            }
            public string FullName { get { return _fullName; } }
            public global::System.Type UnderlyingType
            {
                get
                {
                    return _underlyingType; 
                }
            }
            public virtual global::Windows.UI.Xaml.Markup.IXamlType BaseType
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual global::Windows.UI.Xaml.Markup.IXamlMember ContentProperty
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual global::Windows.UI.Xaml.Markup.IXamlMember GetMember(string name)
            {
                throw new global::System.NotImplementedException();
            }
            public virtual bool IsArray
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsCollection
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsConstructible
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsDictionary
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsMarkupExtension
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsBindable
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsReturnTypeStub
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual bool IsLocalType
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual global::Windows.UI.Xaml.Markup.IXamlType ItemType
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual global::Windows.UI.Xaml.Markup.IXamlType KeyType
            {
                get
                {
                    throw new global::System.NotImplementedException();
                }
            }
            public virtual object ActivateInstance()
            {
                throw new global::System.NotImplementedException();
            }
            public virtual void AddToMap(object instance, object key, object item)
            {
                throw new global::System.NotImplementedException();
            }
            public virtual void AddToVector(object instance, object item)
            {
                throw new global::System.NotImplementedException();
            }
            public virtual void RunInitializer()
            {
                throw new global::System.NotImplementedException();
            }
            public virtual object CreateFromString(string input)
            {
                throw new global::System.NotImplementedException();
            }
        }
}
