// Stand-in: the Pkcs11Interop 3.x-shaped classes of Net.Pkcs11Interop.HighLevelAPI that the program calls
// (Pkcs11, Slot, Session, ObjectHandle, ObjectAttribute), with only those members. NuGet serves only
// Pkcs11Interop 5.3.0, whose HighLevelAPI is interfaces and factories; each member here hands on to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Pkcs11Interop.Common;

namespace Net.Pkcs11Interop.HighLevelAPI
{
    public class Pkcs11 : IDisposable
    {
        internal static readonly Pkcs11InteropFactories Factories = new Pkcs11InteropFactories();
        private readonly IPkcs11Library library;

        public Pkcs11(string libraryPath, bool useOsLocking)
        {
            library = Factories.Pkcs11LibraryFactory.LoadPkcs11Library(Factories, libraryPath, useOsLocking ? AppType.MultiThreaded : AppType.SingleThreaded);
        }

        public List<Slot> GetSlotList(bool tokenPresent)
        {
            return library.GetSlotList(tokenPresent ? SlotsType.WithTokenPresent : SlotsType.WithOrWithoutTokenPresent).Select(slot => new Slot(slot)).ToList();
        }

        public void Dispose()
        {
            library.Dispose();
        }
    }

    public class Slot
    {
        private readonly ISlot slot;

        internal Slot(ISlot slot)
        {
            this.slot = slot;
        }

        public ITokenInfo GetTokenInfo()
        {
            return slot.GetTokenInfo();
        }

        public Session OpenSession(bool readOnly)
        {
            return new Session(slot.OpenSession(readOnly ? SessionType.ReadOnly : SessionType.ReadWrite));
        }
    }

    public class Session : IDisposable
    {
        private readonly ISession session;

        internal Session(ISession session)
        {
            this.session = session;
        }

        public void Login(CKU userType, string pin)
        {
            session.Login(userType, pin);
        }

        public void Logout()
        {
            session.Logout();
        }

        public void InitPin(string userPin)
        {
            session.InitPin(userPin);
        }

        public List<ObjectHandle> FindAllObjects(List<ObjectAttribute> attributes)
        {
            return session.FindAllObjects(attributes.Select(a => a.Attribute).ToList()).Select(h => new ObjectHandle(h)).ToList();
        }

        public List<ObjectAttribute> GetAttributeValue(ObjectHandle objectHandle, List<CKA> attributes)
        {
            return session.GetAttributeValue(objectHandle.Handle, attributes).Select(a => new ObjectAttribute(a)).ToList();
        }

        public ObjectHandle CreateObject(List<ObjectAttribute> attributes)
        {
            return new ObjectHandle(session.CreateObject(attributes.Select(a => a.Attribute).ToList()));
        }

        public void DestroyObject(ObjectHandle objectHandle)
        {
            session.DestroyObject(objectHandle.Handle);
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }

    public class ObjectHandle
    {
        internal readonly IObjectHandle Handle;

        internal ObjectHandle(IObjectHandle handle)
        {
            Handle = handle;
        }
    }

    public class ObjectAttribute
    {
        internal readonly IObjectAttribute Attribute;

        internal ObjectAttribute(IObjectAttribute attribute)
        {
            Attribute = attribute;
        }

        /// <summary>
        /// Takes a bool, string, byte array or a CK* enum value (CKO, CKC, CKK), as the 3.x overloads did.
        /// </summary>
        public ObjectAttribute(CKA type, object value)
        {
            var factory = Pkcs11.Factories.ObjectAttributeFactory;
            // A null value fails every test below and becomes a numeric attribute of 0 through
            // Convert.ToUInt64. The 3.x string or byte-array overloads, given null, make an
            // attribute with no value instead.
            if (value is bool)
                Attribute = factory.Create(type, (bool)value);
            else if (value is string)
                Attribute = factory.Create(type, (string)value);
            else if (value is byte[])
                Attribute = factory.Create(type, (byte[])value);
            else
                Attribute = factory.Create(type, Convert.ToUInt64(value));
        }

        public byte[] GetValueAsByteArray()
        {
            return Attribute.GetValueAsByteArray();
        }

        public string GetValueAsString()
        {
            return Attribute.GetValueAsString();
        }
    }
}
