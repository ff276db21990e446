/*
 * Reads strings out of licence XML. The public getters only choose between element text and
 * attribute and pass "License" or "Product" as the owner named in error messages. Two private
 * helpers do the lookup. GetChildElementsAndAttributes instead gathers one whole element into a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace iText.License.Util {
    /// <summary>
    /// Reads the values of a licence file's elements. A missing optional value reads as "", a missing
    /// required one throws a LicenseKeyException.
    /// </summary>
    public static class InfoExtraction {
        public static String GetLicenseElementTagValue(XmlElement element, String tag, bool required = false) {
            return GetElementTagValue(element, tag, required, "License");
        }

        public static String GetProductElementTagValue(XmlElement element, String tag, bool required = false) {
            return GetElementTagValue(element, tag, required, "Product");
        }

        public static String GetLicenseAttribute(XmlElement element, String attribute, bool required = false) {
            return GetAttribute(element, attribute, required, "License");
        }

        public static String GetProductAttribute(XmlElement element, String attribute, bool required = false) {
            return GetAttribute(element, attribute, required, "Product");
        }

        /// <summary>
        /// The attributes and child elements of the first element named tag under root, as name to value;
        /// null when there is none.
        /// </summary>
        public static IDictionary<String, String> GetChildElementsAndAttributes(XmlElement root, String tag) {
            // GetElementsByTagName searches all descendants in document order, unlike the
            // direct-child indexer below. Item(0) gives null when nothing matches.
            XmlElement element = (XmlElement)root.GetElementsByTagName(tag).Item(0);
            if (element == null) {
                return null;
            }
            IDictionary<String, String> values = new Dictionary<String, String>();
            // Attributes go in first, then child elements. Only XmlElement children count, so text
            // and comment nodes are skipped, and InnerText joins all the text nested in a child.
            foreach (XmlAttribute attribute in element.Attributes) {
                values.Put(attribute.Name, attribute.Value);
            }
            foreach (XmlNode child in element.ChildNodes) {
                if (child is XmlElement) {
                    values.Put(child.Name, child.InnerText);
                }
            }
            return values;
        }

        private static String GetElementTagValue(XmlElement element, String tag, bool required, String owner) {
            // The indexer finds only a direct child with that name, and only the first if there
            // are several.
            XmlElement child = element[tag];
            if (child == null) {
                if (required) {
                    // Owner "License" and tag "key" give "License element key was not found." An
                    // element that is present but empty returns "" even when required.
                    throw new LicenseKeyException(owner + " element " + tag + " was not found.");
                }
                return "";
            }
            return child.InnerText;
        }

        private static String GetAttribute(XmlElement element, String attribute, bool required, String owner) {
            // GetAttribute returns "" for a missing attribute too, so presence is checked first. A
            // present but empty attribute passes even when required.
            if (!element.HasAttribute(attribute)) {
                if (required) {
                    throw new LicenseKeyException(owner + " attribute " + attribute + " was not found.");
                }
                return "";
            }
            return element.GetAttribute(attribute);
        }
    }
}
