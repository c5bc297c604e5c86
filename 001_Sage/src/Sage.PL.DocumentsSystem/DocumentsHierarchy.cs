/*
 * Holds the fixed Guid identifiers of the documents system, grouped by nested static classes into
 * classifications, dictionaries with their elements (statuses, subject roles, attachment content
 * types), dimensions and document types. Each identifying class exposes one static readonly Guid,
 * parsed from a literal when that class is first used. The nesting only groups names and adds no
 * behavior. Callers reach an id by its full path, for example
 * DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid. The literal is the identifier
 * itself, so changing it changes the id, whereas renaming a class only breaks source that names
 * it.
 */
namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Hierarchia systemu dokumentów: identyfikatory typów dokumentów, wymiarów, klasyfikacji i słowników
    /// (z elementami: statusy, role podmiotów, rodzaje załączników).
    /// </summary>
    public static class DocumentsHierarchy
    {
        /// <summary>
        /// Holds one Guid per document group. Most names match the document interfaces, for example
        /// SaleDocuments for ISaleDocument. Main has no counterpart under Types.
        /// </summary>
        public static class Classifications
        {
            /// <summary>
            /// The field is static readonly because a Guid cannot be const. The string is parsed by
            /// the Guid constructor when ArchiveDocuments is first touched; a malformed literal
            /// would throw FormatException, which surfaces as TypeInitializationException on that
            /// access. This Guid differs from Types.Archive.Guid.
            /// </summary>
            public static class ArchiveDocuments
            {
                public static readonly System.Guid Guid = new System.Guid("1956fac0-855f-47f1-ba0f-07ba821dcef6");
            }

            /// <summary>
            /// This classification Guid differs from Types.Foreign.ForeignOrders.Guid with the same
            /// name, so a classification id and a type id cannot be swapped for each other.
            /// </summary>
            public static class ForeignOrders
            {
                public static readonly System.Guid Guid = new System.Guid("69862954-185f-4ad7-91c6-06c72fb8af8b");
            }

            /// <summary>
            /// Here the two JPK classifications sit side by side. Under Types, JpkVat7 is nested
            /// inside Jpk instead, and all four Guids differ.
            /// </summary>
            public static class JpkReports
            {
                public static readonly System.Guid Guid = new System.Guid("9c8a844f-9239-4d7e-bf96-e1fab8c0afaa");
            }

            public static class JpkVat7Reports
            {
                public static readonly System.Guid Guid = new System.Guid("eb54d0bd-f955-4bd2-8e39-0c70e1087923");
            }

            public static class Main
            {
                public static readonly System.Guid Guid = new System.Guid("80c3e25d-1057-49b4-a686-b2caf78a24bd");
            }

            /// <summary>
            /// This differs from Types.Own.OwnOrders.Guid.
            /// </summary>
            public static class OwnOrders
            {
                public static readonly System.Guid Guid = new System.Guid("fa754656-028b-4f21-96d2-dd757fe7aabd");
            }

            /// <summary>
            /// This differs from Types.Foreign.PurchaseDocuments.Guid.
            /// </summary>
            public static class PurchaseDocuments
            {
                public static readonly System.Guid Guid = new System.Guid("b1469805-79dc-4524-8813-fb527b45a9f5");
            }

            /// <summary>
            /// This differs from Types.Own.SaleDocuments.Guid.
            /// </summary>
            public static class SaleDocuments
            {
                public static readonly System.Guid Guid = new System.Guid("0e56af7c-2c92-4f49-91c7-edf371bc90ff");
            }

            public static class SendingInvoicesAgreements
            {
                public static readonly System.Guid Guid = new System.Guid("702ab5ce-1b48-4880-a25c-6a88452bac08");
            }

            /// <summary>
            /// One classification covers tax declarations, and it differs from
            /// Types.Own.Declarations.Tax.Guid.
            /// </summary>
            public static class TaxDeclarations
            {
                public static readonly System.Guid Guid = new System.Guid("56750f28-8d8e-4a66-bd7b-8f641f28aaa7");
            }

            public static class UnknownDocuments
            {
                public static readonly System.Guid Guid = new System.Guid("c4f0a17b-0f28-4a85-ab53-bee4090c24f1");
            }

            /// <summary>
            /// One classification covers all Zus declarations, whereas Types splits them into
            /// twelve leaf forms under Own.Declarations.Zus.
            /// </summary>
            public static class ZusDeclarations
            {
                public static readonly System.Guid Guid = new System.Guid("0bcd26c7-48ff-4fbe-8b58-df21b2d51c58");
            }
        }

        /// <summary>
        /// AgreementDirection, AgreementSources and InvoiceKinds carry a Guid for the dictionary
        /// itself. AttachmentContentTypes, Statuses and SubjectRoles expose only an Elements class
        /// with one Guid per entry and have no dictionary Guid here.
        /// </summary>
        public static class Dictionaries
        {
            /// <summary>
            /// The name is singular here but plural, AgreementsDirection, under Dimensions. The two
            /// are separate Guids, one for the dictionary and one for the dimension.
            /// </summary>
            public static class AgreementDirection
            {
                public static readonly System.Guid Guid = new System.Guid("8d9a799d-4095-452b-ad0b-e771b26e01cd");
            }

            /// <summary>
            /// Likewise, this dictionary Guid is separate from Dimensions.AgreementsSources.
            /// </summary>
            public static class AgreementSources
            {
                public static readonly System.Guid Guid = new System.Guid("594d8ee5-aeef-435f-ba9d-2921d0d8329c");
            }

            /// <summary>
            /// Shares its name with the AttachmentContentTypes class in
            /// Sage.PL.DocumentsSystem.PredefinedResources.Dictionaries, but lists other elements.
            /// That class holds DocumentData, DocumentVisualisation and FixedContractorSendContent,
            /// so a search for a content type must cover both.
            /// </summary>
            public static class AttachmentContentTypes
            {
                public static class Elements
                {
                    public static class AccountingData
                    {
                        public static readonly System.Guid Guid = new System.Guid("ed743cff-18e8-455e-ac40-592ee730d67d");
                    }

                    public static class OriginalDocument
                    {
                        public static readonly System.Guid Guid = new System.Guid("0bf55027-f7f9-42ca-8038-ba2c31ad1b0d");
                    }

                    public static class SignedDocument
                    {
                        public static readonly System.Guid Guid = new System.Guid("186c7612-1d89-4266-9221-37e09918a8c1");
                    }

                    public static class Upo
                    {
                        public static readonly System.Guid Guid = new System.Guid("040898a9-fa80-45fc-809a-c1b50d2bcb40");
                    }
                }
            }

            /// <summary>
            /// Only the dictionary Guid is held here; unlike Statuses, no element Guids for invoice
            /// kinds are listed. Dimensions.InvoiceKind is a separate Guid.
            /// </summary>
            public static class InvoiceKinds
            {
                public static readonly System.Guid Guid = new System.Guid("dbd15bde-d6e5-4a0c-84d7-33b3ac0d888a");
            }

            /// <summary>
            /// Holds twenty-five status elements in ordinal name order. Position carries no
            /// meaning; each status is known only by its Guid. Opposites such as Valid and Invalid,
            /// Verified and NotVerified, or Electronic and Paper are separate Guids, so neither can
            /// be derived from the other.
            /// </summary>
            public static class Statuses
            {
                public static class Elements
                {
                    public static class Accepted
                    {
                        public static readonly System.Guid Guid = new System.Guid("e68ee767-eb3e-4453-a089-b667312d73ab");
                    }

                    public static class AccountAssigned
                    {
                        public static readonly System.Guid Guid = new System.Guid("44641c73-ca36-4b0e-9bdd-2cf663c6cab0");
                    }

                    public static class AccountPosted
                    {
                        public static readonly System.Guid Guid = new System.Guid("2f3d8ac9-8f64-415d-8711-c602f35f8f49");
                    }

                    /// <summary>
                    /// The Canceled status is a different Guid from both Dimensions.IsCanceled and
                    /// Dimensions.CancelingState.
                    /// </summary>
                    public static class Canceled
                    {
                        public static readonly System.Guid Guid = new System.Guid("be9b13c6-4aaf-4df1-87bd-39209303f346");
                    }

                    public static class Confirmed
                    {
                        public static readonly System.Guid Guid = new System.Guid("faee7bb9-0759-49e0-9a7d-9c2f4123aee9");
                    }

                    public static class Delivered
                    {
                        public static readonly System.Guid Guid = new System.Guid("a7877ba2-1f2d-44fe-ae50-c6ed20e26eb2");
                    }

                    public static class Electronic
                    {
                        public static readonly System.Guid Guid = new System.Guid("8557c761-744c-442b-9354-45f875bf8fc5");
                    }

                    public static class FKBuffer
                    {
                        public static readonly System.Guid Guid = new System.Guid("0c3339fe-22df-487a-9e7a-a05f7f699bbd");
                    }

                    public static class HM
                    {
                        public static readonly System.Guid Guid = new System.Guid("c2a69e58-7ad7-46c7-92c1-807955b2a040");
                    }

                    /// <summary>
                    /// HasMetadata, HasSignedMetadata, IsGeneratingMetadata and UngeneratedMetadata
                    /// are four independent status Guids. Nothing here orders them or makes them
                    /// exclusive.
                    /// </summary>
                    public static class HasMetadata
                    {
                        public static readonly System.Guid Guid = new System.Guid("05fb3bdb-514d-4a8d-a9ce-13c1422d8ed5");
                    }

                    public static class HasSignedMetadata
                    {
                        public static readonly System.Guid Guid = new System.Guid("76a96511-94fd-4196-adc6-cd93c14becc6");
                    }

                    public static class Invalid
                    {
                        public static readonly System.Guid Guid = new System.Guid("990caeb5-db43-4621-ba70-b60e61a2117d");
                    }

                    /// <summary>
                    /// The same name appears under Dimensions with a different Guid, so a status
                    /// must be taken from this path and not from Dimensions.IsGeneratingMetadata.
                    /// </summary>
                    public static class IsGeneratingMetadata
                    {
                        public static readonly System.Guid Guid = new System.Guid("5049a225-73ca-4dcd-a849-2afa13ff978e");
                    }

                    /// <summary>
                    /// This Guid differs from Dimensions.IsSending, so the full path decides which
                    /// one is meant.
                    /// </summary>
                    public static class IsSending
                    {
                        public static readonly System.Guid Guid = new System.Guid("31225dbd-c53a-4ca6-879c-888de3dee49a");
                    }

                    /// <summary>
                    /// This Guid differs from Dimensions.IsUnsend.
                    /// </summary>
                    public static class IsUnsend
                    {
                        public static readonly System.Guid Guid = new System.Guid("6b88497f-0368-49c3-946d-cf7af1a4f10a");
                    }

                    public static class New
                    {
                        public static readonly System.Guid Guid = new System.Guid("0aef3d9b-593e-42e9-8b46-a04aa65571b9");
                    }

                    public static class NotVerified
                    {
                        public static readonly System.Guid Guid = new System.Guid("abaff084-245f-48c5-9610-b3b99d1ef5ab");
                    }

                    public static class Paper
                    {
                        public static readonly System.Guid Guid = new System.Guid("a2a05d85-cf52-4a09-8e27-e12a42830904");
                    }

                    public static class Registered
                    {
                        public static readonly System.Guid Guid = new System.Guid("4a2826bd-183f-4487-93d7-ce018f8a152d");
                    }

                    public static class Rejected
                    {
                        public static readonly System.Guid Guid = new System.Guid("33d34741-9a0e-49db-9628-aa08616fe41c");
                    }

                    public static class Sent
                    {
                        public static readonly System.Guid Guid = new System.Guid("b9c390fc-c6d1-4600-83ca-d698f43a763b");
                    }

                    public static class Signed
                    {
                        public static readonly System.Guid Guid = new System.Guid("fb0ecd3d-1687-4e3f-af08-1b328a07ea97");
                    }

                    public static class UngeneratedMetadata
                    {
                        public static readonly System.Guid Guid = new System.Guid("c0584c1e-f16a-4cc6-9e1c-e3a72e8688b5");
                    }

                    public static class Valid
                    {
                        public static readonly System.Guid Guid = new System.Guid("7ac8f024-ede1-4e50-968d-a944ecc00f6c");
                    }

                    public static class Verified
                    {
                        public static readonly System.Guid Guid = new System.Guid("08bbe59d-fc0e-432a-9a03-1d04a6cda781");
                    }
                }
            }

            /// <summary>
            /// Holds four roles. Issuer and Recipient share their names with the IDocumentSubject
            /// properties of purchase documents and foreign orders (Issuer) and of sale documents
            /// and own orders (Recipient). TaxPayer and TaxRemitter have no property of the same
            /// name in the document interfaces.
            /// </summary>
            public static class SubjectRoles
            {
                public static class Elements
                {
                    public static class Issuer
                    {
                        public static readonly System.Guid Guid = new System.Guid("fb91d698-a559-4a38-acb4-5c5724deba9d");
                    }

                    public static class Recipient
                    {
                        public static readonly System.Guid Guid = new System.Guid("ab195dbb-6461-478f-ac61-3370d3a2954a");
                    }

                    public static class TaxPayer
                    {
                        public static readonly System.Guid Guid = new System.Guid("8d9d9848-5a55-4e2c-bd5f-326fe98b287d");
                    }

                    public static class TaxRemitter
                    {
                        public static readonly System.Guid Guid = new System.Guid("1b697db4-28b7-4acb-9e57-e41d7da6d3f9");
                    }
                }
            }
        }

        /// <summary>
        /// The largest group holds one Guid per dimension, in ordinal name order. Many names equal
        /// property names in the document interfaces, such as IsSent, SentDate, KsefNumber or
        /// FormCode. No code here links a dimension to its namesake property, so renaming either
        /// side leaves the other as it was.
        /// </summary>
        public static class Dimensions
        {
            public static class AgreementsDirection
            {
                public static readonly System.Guid Guid = new System.Guid("53d4fe46-2929-4e5c-82a7-f13cb042fa60");
            }

            public static class AgreementsSources
            {
                public static readonly System.Guid Guid = new System.Guid("e1dfd401-3d07-48ec-af7e-f77095edb092");
            }

            public static class Anonymized
            {
                public static readonly System.Guid Guid = new System.Guid("083f2a55-2cce-4e6b-bf28-fed7bd5b36f7");
            }

            public static class ApplicationDate
            {
                public static readonly System.Guid Guid = new System.Guid("59c67201-339c-4617-85e5-57eec7ee3c74");
            }

            public static class AsOfDate
            {
                public static readonly System.Guid Guid = new System.Guid("e267f462-513c-46df-8fd7-312e42fd3491");
            }

            public static class Authorization
            {
                public static readonly System.Guid Guid = new System.Guid("ebf97c25-69ff-4975-aad5-56b343e3be97");
            }

            /// <summary>
            /// This is a separate dimension from IsCanceled, and each has its own Guid.
            /// </summary>
            public static class CancelingState
            {
                public static readonly System.Guid Guid = new System.Guid("510828f7-4997-443c-8e48-7211fbe0a050");
            }

            public static class ConcludePlace
            {
                public static readonly System.Guid Guid = new System.Guid("94cce8e2-aa2b-4dc1-aab3-4dd978beeca0");
            }

            /// <summary>
            /// Shares its name with IExternalConfirmable.ConfirmationDate.
            /// </summary>
            public static class ConfirmationDate
            {
                public static readonly System.Guid Guid = new System.Guid("025b7af2-53af-4005-842e-c571f358189f");
            }

            public static class ControlType
            {
                public static readonly System.Guid Guid = new System.Guid("ce783e39-fd55-4ca2-8fc4-ecd51c6b5cc9");
            }

            public static class CreatedBy
            {
                public static readonly System.Guid Guid = new System.Guid("b413ee2c-907f-4e04-a063-00924078bf61");
            }

            /// <summary>
            /// Shares its name with ITaxDeclaration2.CreatedDate, and is separate from the
            /// CreatedBy dimension above.
            /// </summary>
            public static class CreatedDate
            {
                public static readonly System.Guid Guid = new System.Guid("7b2d6dd8-d485-465a-a5a4-4aeff90b0c1d");
            }

            /// <summary>
            /// These names carry a DimJPKVAT7 prefix, while the matching properties on
            /// IJpkVat7Report are ContainsDeclaration and ContainsEvidence without it.
            /// </summary>
            public static class DimJPKVAT7ContainsDeclaration
            {
                public static readonly System.Guid Guid = new System.Guid("e98a17c0-9480-4f7f-8948-c408d97e0c3c");
            }

            public static class DimJPKVAT7ContainsEvidence
            {
                public static readonly System.Guid Guid = new System.Guid("acea6dcd-a010-4663-bc41-7f97ce864fc6");
            }

            /// <summary>
            /// Spelled like the enum JPKVAT7PreiodKind, whose values are Month = 0 and Quarter = 1.
            /// The separate Month and Quarter dimensions below have their own Guids, unrelated to
            /// those enum numbers.
            /// </summary>
            public static class DimJPKVAT7PreiodKind
            {
                public static readonly System.Guid Guid = new System.Guid("f40404c6-f2fc-475e-8acf-17ec3104e185");
            }

            public static class Directory
            {
                public static readonly System.Guid Guid = new System.Guid("f3f290cf-8631-4180-b89e-6d7908aad48c");
            }

            public static class DocumentNameToModulesRecognition
            {
                public static readonly System.Guid Guid = new System.Guid("2d5e5c13-b8f5-492f-8047-18556ccf63f7");
            }

            /// <summary>
            /// The dimension is identified by a Guid, while the EArchiveGuid properties on sale and
            /// purchase documents and on KsefFeatures are strings.
            /// </summary>
            public static class EArchiveGuid
            {
                public static readonly System.Guid Guid = new System.Guid("24b5fef6-ccee-4b66-8bd0-cd0bd2062d36");
            }

            public static class ErrorCode
            {
                public static readonly System.Guid Guid = new System.Guid("c965cb54-9a7d-4831-993d-2c3773ae2bb0");
            }

            public static class ErrorDescription
            {
                public static readonly System.Guid Guid = new System.Guid("c77a871e-d553-4008-8ae2-5da5958c433b");
            }

            public static class ExternalDocumentCharacterName
            {
                public static readonly System.Guid Guid = new System.Guid("1e2b3152-f378-4f17-81e4-470b1454a20e");
            }

            public static class ExternalDocumentNumber
            {
                public static readonly System.Guid Guid = new System.Guid("ba60fa2c-65e9-4ba4-81eb-ce2c9c6fc283");
            }

            public static class ExternalDocumentTypeName
            {
                public static readonly System.Guid Guid = new System.Guid("1b34417f-c4db-4c64-b352-6bae55e6ccb0");
            }

            /// <summary>
            /// Shares its stem with IExternalStatable.ExternalStateId. The property is an
            /// IIdentifier and the dimension a Guid.
            /// </summary>
            public static class ExternalState
            {
                public static readonly System.Guid Guid = new System.Guid("ad926e95-3a5b-4fdc-90a2-29a28571c6ec");
            }

            public static class ForPeriod
            {
                public static readonly System.Guid Guid = new System.Guid("075efb1a-3ae9-41dd-9a45-014be3301feb");
            }

            public static class ForeignDocument
            {
                public static readonly System.Guid Guid = new System.Guid("6e326bcc-d3ca-4227-a476-22ca0d98816b");
            }

            public static class FormCode
            {
                public static readonly System.Guid Guid = new System.Guid("d09320a9-f310-482d-a180-96aca7709e01");
            }

            public static class FormVariant
            {
                public static readonly System.Guid Guid = new System.Guid("7e973117-7f44-4e86-959b-fadbfe96b1c6");
            }

            /// <summary>
            /// FromDate and ToDate are independent of ValidFromDate and ValidToDate further down,
            /// and all four have their own Guids.
            /// </summary>
            public static class FromDate
            {
                public static readonly System.Guid Guid = new System.Guid("b8dd202f-84b5-4442-aff7-22cf888d7ae9");
            }

            public static class Hyperlink
            {
                public static readonly System.Guid Guid = new System.Guid("1b36c332-b2cf-4db8-9c67-e8ab3dd1ae07");
            }

            /// <summary>
            /// Shares its stem with IInternalStatable.InternalStateId.
            /// </summary>
            public static class InternalState
            {
                public static readonly System.Guid Guid = new System.Guid("b4c105bd-08d9-4163-b13b-490acee5ae7c");
            }

            /// <summary>
            /// The singular dimension is distinct from the plural dictionary
            /// Dictionaries.InvoiceKinds.
            /// </summary>
            public static class InvoiceKind
            {
                public static readonly System.Guid Guid = new System.Guid("3c664166-1e69-4100-bf17-44f3aba3c066");
            }

            public static class IsAccepted
            {
                public static readonly System.Guid Guid = new System.Guid("1f1e7508-eaf1-4456-898b-a0b2beb672ed");
            }

            public static class IsActive
            {
                public static readonly System.Guid Guid = new System.Guid("98265491-141c-4bf2-9c4c-64438808127a");
            }

            public static class IsCanceled
            {
                public static readonly System.Guid Guid = new System.Guid("d15d181d-b4f8-45d8-a0f8-d7efc066e352");
            }

            public static class IsConfirmed
            {
                public static readonly System.Guid Guid = new System.Guid("bdf46991-a360-429e-a0f2-264ac869484f");
            }

            public static class IsDelivered
            {
                public static readonly System.Guid Guid = new System.Guid("71b2b6a0-2636-4272-b90a-cba15856a15a");
            }

            public static class IsElectronic
            {
                public static readonly System.Guid Guid = new System.Guid("0d4f5476-eb81-4859-b7fd-c3abbe04fc07");
            }

            public static class IsFromOutside
            {
                public static readonly System.Guid Guid = new System.Guid("594bb6f7-bbd0-4e9d-8ed2-b290f5f7a564");
            }

            /// <summary>
            /// This differs from Statuses.Elements.IsGeneratingMetadata, so the path decides which
            /// id is meant.
            /// </summary>
            public static class IsGeneratingMetadata
            {
                public static readonly System.Guid Guid = new System.Guid("7f8c82e9-9a89-4721-bde3-0f403848f4d2");
            }

            public static class IsInHMF
            {
                public static readonly System.Guid Guid = new System.Guid("76d19fa3-1240-44dc-a625-789a2581a8eb");
            }

            public static class IsNaturalPerson
            {
                public static readonly System.Guid Guid = new System.Guid("cfa3fadb-43d2-40f9-8fc9-1dfe426f28d1");
            }

            public static class IsObjection
            {
                public static readonly System.Guid Guid = new System.Guid("c22d95aa-cb73-45b8-b32e-688d58bfdd37");
            }

            public static class IsRecipientIssued
            {
                public static readonly System.Guid Guid = new System.Guid("cd434e5e-613d-4fa9-9006-7a0652e0fa51");
            }

            public static class IsRejected
            {
                public static readonly System.Guid Guid = new System.Guid("813ffddc-91a7-484b-9658-84316ab82025");
            }

            /// <summary>
            /// This differs from Statuses.Elements.IsSending.
            /// </summary>
            public static class IsSending
            {
                public static readonly System.Guid Guid = new System.Guid("fcab9fab-9d8f-42a8-8680-c83ceb862c56");
            }

            public static class IsSendingCommissioned
            {
                public static readonly System.Guid Guid = new System.Guid("c6ad7ebb-6b1d-4beb-b719-7169356179fe");
            }

            /// <summary>
            /// Shares its name with both ISendableDocument.IsSent and IJpkReport.IsSent.
            /// </summary>
            public static class IsSent
            {
                public static readonly System.Guid Guid = new System.Guid("70d3c360-437c-4bb7-a25f-959c7142882d");
            }

            public static class IsSigned
            {
                public static readonly System.Guid Guid = new System.Guid("9bbbb67e-3fd4-45c8-9025-44276ff40048");
            }

            /// <summary>
            /// This differs from Statuses.Elements.IsUnsend.
            /// </summary>
            public static class IsUnsend
            {
                public static readonly System.Guid Guid = new System.Guid("836b74d9-7f90-4a5c-b5ef-1c6f6d329e75");
            }

            public static class IsValid
            {
                public static readonly System.Guid Guid = new System.Guid("a7c9d1b7-f27e-4bc8-9f51-8c7833d4b176");
            }

            public static class IsVerified
            {
                public static readonly System.Guid Guid = new System.Guid("47c5cf85-cce4-4105-bdfb-d53d227c4eba");
            }

            public static class JPKSystemCode
            {
                public static readonly System.Guid Guid = new System.Guid("dc70afee-59ae-4abe-b72d-81d3463e6757");
            }

            /// <summary>
            /// KsefIssueDate, KsefNumber and KsefStatus share their names with KsefFeatures
            /// properties. The fourth of those properties pairs by name with the EArchiveGuid
            /// dimension above.
            /// </summary>
            public static class KsefIssueDate
            {
                public static readonly System.Guid Guid = new System.Guid("a26aefcb-41b4-41ea-bdd0-a6b6317a0f97");
            }

            public static class KsefNumber
            {
                public static readonly System.Guid Guid = new System.Guid("d94797c3-01a9-498a-a5a2-09523a929ade");
            }

            public static class KsefStatus
            {
                public static readonly System.Guid Guid = new System.Guid("ae90a7d8-2ef5-4961-87d7-d423c4c7b0e3");
            }

            /// <summary>
            /// This is separate from the SentDate dimension, and each has its own Guid.
            /// </summary>
            public static class LastSentDate
            {
                public static readonly System.Guid Guid = new System.Guid("da3a2ee5-754e-415d-9b1f-d7ce933c48a2");
            }

            public static class MFGateType
            {
                public static readonly System.Guid Guid = new System.Guid("ab4f147c-9f3e-480c-a6b2-cf0c59975707");
            }

            public static class MetadataHyperLink
            {
                public static readonly System.Guid Guid = new System.Guid("6774f182-b3ec-45e4-8790-71df62f22fba");
            }

            public static class Module
            {
                public static readonly System.Guid Guid = new System.Guid("570f6ac9-697d-48dd-a229-46d046657354");
            }

            /// <summary>
            /// ITaxDeclaration.Month is a short, but the dimension itself is only an identifier and
            /// carries no value type here.
            /// </summary>
            public static class Month
            {
                public static readonly System.Guid Guid = new System.Guid("558a722a-5eb7-4b01-9c83-dc830057bda7");
            }

            public static class NIP
            {
                public static readonly System.Guid Guid = new System.Guid("4752dc52-5720-48c4-9fba-ca1dd03da82f");
            }

            public static class OrderNumber
            {
                public static readonly System.Guid Guid = new System.Guid("b7b63515-ef7a-45f1-8bed-d5822184a019");
            }

            public static class OwnDocumentNumber
            {
                public static readonly System.Guid Guid = new System.Guid("c9d31b35-d302-44cb-88e6-f2b4a42c6b7d");
            }

            public static class PoohDocumentUUID
            {
                public static readonly System.Guid Guid = new System.Guid("97a3fca2-2700-4e6b-a24d-a9ed2a58f7ea");
            }

            public static class Quarter
            {
                public static readonly System.Guid Guid = new System.Guid("056ffd2e-22ca-4dbb-8dc5-90162215f329");
            }

            public static class ReceivedBy
            {
                public static readonly System.Guid Guid = new System.Guid("b5c2f268-a068-4f8b-80dd-42d6af92a3c4");
            }

            public static class ReceivedDate
            {
                public static readonly System.Guid Guid = new System.Guid("1eedf9cc-f525-468a-a761-b60c5babe197");
            }

            public static class RecentPoohEventDate
            {
                public static readonly System.Guid Guid = new System.Guid("189a50af-b21f-4b97-a9b3-da18a0f6cc79");
            }

            public static class RecipientEmail
            {
                public static readonly System.Guid Guid = new System.Guid("bccc1284-1d57-4c73-9fc4-90092e9578e5");
            }

            public static class ReferenceNumber
            {
                public static readonly System.Guid Guid = new System.Guid("9dfdd517-d7cb-48c4-8c02-c43a5981da67");
            }

            public static class RejectReason
            {
                public static readonly System.Guid Guid = new System.Guid("869ff612-78e0-4079-96b4-bb1396eca90f");
            }

            /// <summary>
            /// These are name dimensions, separate from the Year and Month dimensions.
            /// </summary>
            public static class ReportingPeriodName
            {
                public static readonly System.Guid Guid = new System.Guid("4bc09d77-2685-4e34-815b-9e01f8c0e1c7");
            }

            public static class ReportingYearName
            {
                public static readonly System.Guid Guid = new System.Guid("a56103fd-8c4c-4648-a235-bfe6204b6a4e");
            }

            /// <summary>
            /// SentBy and SentDate share their stems with ISendableDocument.SentById and SentDate.
            /// </summary>
            public static class SentBy
            {
                public static readonly System.Guid Guid = new System.Guid("b86d1bd0-c4de-48eb-8a16-b9e71d4f3788");
            }

            public static class SentDate
            {
                public static readonly System.Guid Guid = new System.Guid("e01f43f8-f346-42a1-8092-e8f76abdd5cc");
            }

            public static class Sequence
            {
                public static readonly System.Guid Guid = new System.Guid("baa211c8-25cf-45b3-b87e-eec85f1eb0e3");
            }

            /// <summary>
            /// Shares its stem with ISignableDocument.SignedById.
            /// </summary>
            public static class SignedBy
            {
                public static readonly System.Guid Guid = new System.Guid("9acbe974-b258-42ab-99e3-4d6bbe064f33");
            }

            public static class SignedMetadataHyperLink
            {
                public static readonly System.Guid Guid = new System.Guid("f6d6f466-82b2-4d23-9054-8808bdc8f966");
            }

            public static class SubjectName
            {
                public static readonly System.Guid Guid = new System.Guid("8916f701-9317-4e93-8767-6446959ec577");
            }

            public static class SubmittingPurpose
            {
                public static readonly System.Guid Guid = new System.Guid("2cfc6e06-ebb4-4693-ac2f-6761acb6ea4e");
            }

            public static class TaxOfficeCode
            {
                public static readonly System.Guid Guid = new System.Guid("98ceb66d-4934-4d22-b873-e6b705142120");
            }

            public static class ToDate
            {
                public static readonly System.Guid Guid = new System.Guid("f1860094-8070-4787-b0e0-36880d5d1a1c");
            }

            /// <summary>
            /// See FromDate for how these differ from the plain date range.
            /// </summary>
            public static class ValidFromDate
            {
                public static readonly System.Guid Guid = new System.Guid("8f0c2051-267d-41a5-a887-3cfe3cf10a14");
            }

            public static class ValidToDate
            {
                public static readonly System.Guid Guid = new System.Guid("0495aa1d-e351-4846-ad03-47b625569228");
            }

            public static class Year
            {
                public static readonly System.Guid Guid = new System.Guid("11ab2efd-15f8-4717-b3f5-ff170efe1fe0");
            }
        }

        /// <summary>
        /// Groups document type Guids by Foreign, Own and Others, with Archive and Jpk placed
        /// directly. Only the leaves, plus Archive and Jpk, carry a Guid; Foreign, Others, Own,
        /// Declarations, Zus, Financial and Notification are grouping classes with no id of their
        /// own.
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// This differs from Classifications.ArchiveDocuments.Guid.
            /// </summary>
            public static class Archive
            {
                public static readonly System.Guid Guid = new System.Guid("03ac6a5c-ed7a-4be9-b170-ec06f01ed5c5");
            }

            /// <summary>
            /// Groups the types whose interfaces, IForeignOrder and IPurchaseDocument, both inherit
            /// IImportableDocument.
            /// </summary>
            public static class Foreign
            {
                public static class ForeignOrders
                {
                    public static readonly System.Guid Guid = new System.Guid("e647b0b7-f0c5-4896-b355-cb6fa63e41a3");
                }

                public static class PurchaseDocuments
                {
                    public static readonly System.Guid Guid = new System.Guid("6e29e428-85cf-4e8c-98ce-6a7b9e46828f");
                }
            }

            /// <summary>
            /// Jpk is the only class here that has both its own Guid and a nested type. Jpk.Guid
            /// and Jpk.JpkVat7.Guid are two distinct types, and the nested value is not derived
            /// from the parent.
            /// </summary>
            public static class Jpk
            {
                public static readonly System.Guid Guid = new System.Guid("11e62877-ad80-4382-bac8-ecf795277e23");

                public static class JpkVat7
                {
                    public static readonly System.Guid Guid = new System.Guid("d480fcf9-4ed1-4ccd-9447-d3b15d3a1cd9");
                }
            }

            /// <summary>
            /// Groups the types for ISendingInvoicesAgreement and IUnknownDocument, neither of
            /// which adds members beyond IDocument and its capability interfaces.
            /// </summary>
            public static class Others
            {
                public static class SendingInvoicesAgreements
                {
                    public static readonly System.Guid Guid = new System.Guid("d5a4dc32-24e3-4e73-8976-a6a95136b3c9");
                }

                public static class UnknownDocuments
                {
                    public static readonly System.Guid Guid = new System.Guid("371e2615-a826-4d6c-b374-8dc6a66880c7");
                }
            }

            /// <summary>
            /// Holds declarations, own orders and sale documents. PurchaseDocuments sits under
            /// Foreign instead.
            /// </summary>
            public static class Own
            {
                public static class Declarations
                {
                    /// <summary>
                    /// One Guid covers tax declarations, while Zus declarations are split into
                    /// separate form types.
                    /// </summary>
                    public static class Tax
                    {
                        public static readonly System.Guid Guid = new System.Guid("00ac0772-3219-4fa8-a448-883f3048a2db");
                    }

                    /// <summary>
                    /// Has no Guid of its own; a Zus declaration type is one of the twelve leaves
                    /// in Financial and Notification.
                    /// </summary>
                    public static class Zus
                    {
                        /// <summary>
                        /// Holds five form types, each with its own Guid.
                        /// </summary>
                        public static class Financial
                        {
                            public static class Dra
                            {
                                public static readonly System.Guid Guid = new System.Guid("d81c39a7-a4ae-4acd-82ae-78dea23df33a");
                            }

                            public static class Rca
                            {
                                public static readonly System.Guid Guid = new System.Guid("20fc9b6f-aabd-4645-8ec2-a1fac8f85d80");
                            }

                            public static class Ria
                            {
                                public static readonly System.Guid Guid = new System.Guid("12f76282-2fb2-4630-ab43-591a545620c7");
                            }

                            public static class Rpa
                            {
                                public static readonly System.Guid Guid = new System.Guid("a42a6092-1ac4-4b05-98e5-237a92da4d5a");
                            }

                            public static class Rsa
                            {
                                public static readonly System.Guid Guid = new System.Guid("e1dc9732-1d0b-410d-893c-19754164278e");
                            }
                        }

                        /// <summary>
                        /// Holds seven form types, each with its own Guid.
                        /// </summary>
                        public static class Notification
                        {
                            public static class Osw
                            {
                                public static readonly System.Guid Guid = new System.Guid("8b528d1a-9b2d-4fe6-9ff1-d400d8381a1a");
                            }

                            public static class Zcna
                            {
                                public static readonly System.Guid Guid = new System.Guid("d33a56ef-9931-4c9f-b57d-877215cc6314");
                            }

                            public static class Ziua
                            {
                                public static readonly System.Guid Guid = new System.Guid("acc7f14e-e15a-4c24-8c31-5533849468e5");
                            }

                            public static class Zswa
                            {
                                public static readonly System.Guid Guid = new System.Guid("e0bb65f5-ba7c-47c9-8a00-4ef2967fd49f");
                            }

                            public static class Zua
                            {
                                public static readonly System.Guid Guid = new System.Guid("b38b5d0d-df38-46cc-aeb2-714b52f42606");
                            }

                            public static class Zwua
                            {
                                public static readonly System.Guid Guid = new System.Guid("3b31d7d9-4e75-4fd8-85ba-4bd2df6dbf57");
                            }

                            public static class Zza
                            {
                                public static readonly System.Guid Guid = new System.Guid("8971e8ce-9895-44c7-ad1a-4e4c1537c6a8");
                            }
                        }
                    }
                }

                /// <summary>
                /// This differs from Classifications.OwnOrders.Guid.
                /// </summary>
                public static class OwnOrders
                {
                    public static readonly System.Guid Guid = new System.Guid("6985c22d-12a0-4d38-bc5e-d2d861f47eb3");
                }

                /// <summary>
                /// This differs from Classifications.SaleDocuments.Guid.
                /// </summary>
                public static class SaleDocuments
                {
                    public static readonly System.Guid Guid = new System.Guid("a169a3e5-e3f4-4c4c-8862-90bc1582dab0");
                }
            }
        }
    }
}
