/*
 * PResult reads a Permission_ANS element under Sync into a Permission object, which is built from
 * the PublicBook, InternalBook and PrivateBook child elements. When the closing Permission_ANS tag
 * is reached, it fires a GetPermissionReqResult wrapping that object. It fires null if no
 * permission was built or if the input ends before the closing tag.
 */
using QualaZo.QualaZo_II.Tools;
using System;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.GetPermissionReq
{
    class PResult : Parser
    {
        /// <summary>
        /// This stays null until a PublicBook element with non-empty text is read, and the other
        /// elements only fill in an existing object.
        /// </summary>
        Permission permission;

        public PResult()
        {
            ParentNode = "Sync";
            ParsesNode = "Permission_ANS";

            permission = null;
        }

        /// <summary>
        /// This reads element by element until the end tag named by ParsesNode, and the reader is
        /// left positioned there.
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool isProtocol = false;
            bool isParsed = false;

            // Whitespace nodes are skipped, so only elements and end elements reach the checks
            // below.
            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    string strType;

                    if (xmlReader.Name == "PublicBook")
                    {
                        strType = xmlReader.ReadString().Trim();
                        try
                        {
                            // An empty PublicBook creates no permission, so the later InternalBook
                            // and PrivateBook values are ignored unless an earlier permission
                            // exists.
                            if (!string.IsNullOrEmpty(strType))
                            {
                                permission = new Permission();
                            }

                            if (permission != null)
                            {
                                // Enum.Parse is case-insensitive, so "onlyread" and "OnlyRead"
                                // parse alike. An unknown name throws ArgumentException, which is
                                // logged below.
                                permission.PublicBook = (QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfPublicBookPermission)Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfPublicBookPermission), strType, true);
                                // A positive public value is cast by its number to the internal
                                // enum, giving the internal member with the same underlying value.
                                // Zero or below falls back to OnlyRead.
                                if (permission.PublicBook > 0)
                                {
                                    permission.InternalBook = (QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfInternalBookPermission) permission.PublicBook ;
                                }
                                else
                                {
                                    permission.InternalBook = QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfInternalBookPermission.OnlyRead;
                                }
                            }
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the TypeOfPublicBookPermission enumeration.", strType);
                        }
                        isProtocol = true;
                    }

                    // A later InternalBook element overrides the value derived from PublicBook,
                    // but only when it follows PublicBook.
                    if (xmlReader.Name == "InternalBook")
                    {
                        strType = xmlReader.ReadString().Trim();
                        try
                        {
                            if (permission != null)
                            {
                                permission.InternalBook = (QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfInternalBookPermission)Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfInternalBookPermission), strType, true);
                            }
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the TypeOfPublicBookPermission enumeration.", strType);
                        }

                        isProtocol = true;
                    }

                    if (xmlReader.Name == "PrivateBook")
                    {
                        strType = xmlReader.ReadString().Trim();
                        try
                        {
                            if (permission != null)
                            {
                                permission.PrivateBook = (QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfPrivateBookPermission)Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfPrivateBookPermission), strType, true);
                            }
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeOfPrivateBookPermission enumeration.", strType);
                        }

                        isProtocol = true;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the closing tag of Permission_ANS ends the loop successfully. Closing
                    // tags of the child elements are passed over.
                    if (xmlReader.Name == ParsesNode)
                    {
                        isParsed = true;

                        break;
                    }
                }
            }

            // Listeners get the result wrapper on success and null in every other case, so they
            // must handle a null payload.
            if (isParsed)
            {
                if (permission != null)
                {
                    GetPermissionReqResult val = new GetPermissionReqResult(permission);

                    isProtocol = true;

                    FireParseResult(this, new DataEventArgs<object>(val));
                }
                else
                {
                    isProtocol = true;

                    FireParseResult(this, new DataEventArgs<object>(null));
                }
            }
            else if (!isParsed)
            {
                isProtocol = true;

                FireParseResult(this, new DataEventArgs<object>(null));
            }

            // Every path sets isProtocol, so this always returns true.
            return isProtocol;
        }
    }
}
