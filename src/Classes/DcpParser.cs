/*
 * Reads a DCP XML file into Variable objects and reads the path of the virtual-machine
 * specification. GetVariables hands each global VAR node to GetVariable. GetVariable looks up the
 * node's TYPE entry to build an array, struct-array or struct variable, and otherwise leaves a
 * plain Variable. GetStructType builds a struct's members by calling GetVariable on each FIELD, so
 * nested struct and array fields recurse through the same path. Each public entry point loads and
 * parses the file again on its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CPSim.Classes
{
    public static class DcpParser
    {
        public static List<Variable> GetVariables(string pathToDcpFile)
        {
            List<Variable> variables = new List<Variable>();

            XmlDocument xmlDcp = new XmlDocument();
            // With no resolver set, external references in the file are not fetched while it
            // loads.
            xmlDcp.XmlResolver = null;
            xmlDcp.Load(pathToDcpFile);

            foreach (XmlNode variableNode in xmlDcp.SelectNodes("//TARGET/GLOBAL/VAR"))
            {
                Variable variable = GetVariable(variableNode);
                variables.Add(variable);
            }

            return variables;
        }

        public static string GetVMSpecification(string pathToDcpFile)
        {
            XmlDocument xmlDcp = new XmlDocument();
            xmlDcp.XmlResolver = null;
            xmlDcp.Load(pathToDcpFile);

            // Only the first FILE_LOC match is used. The method returns null when there is none,
            // so callers have to handle a missing specification.
            XmlNode vmSpecNode = xmlDcp.SelectSingleNode("//TARGET/VMACH/FILE_LOC");
            if (vmSpecNode != null)
            {
                return vmSpecNode.InnerText;
            }

            return null;
        }

        public static Variable GetVariable(XmlNode variableNode)
        {
            Variable variable = new Variable();
            string variableType = variableNode.Attributes["Type"].Value;

            // The TYPE lookup runs only when the type name starts with "?" or PType does not start
            // with "$". In every other case the variable stays a plain Variable.
            if (variableType.StartsWith("?") || !variableNode.Attributes["PType"].Value.StartsWith("$"))
            {
                // If no TYPE has this LName, or that TYPE has no Status attribute, the plain
                // Variable created above is kept.
                XmlNode typeNode = variableNode.OwnerDocument.SelectSingleNode(string.Format("//TARGET/GLOBAL/TYPE[@LName='{0}']", variableType));

                if (typeNode != null)
                {
                    XmlNode typeNodeStatusAttr = typeNode.Attributes["Status"];

                    if (typeNodeStatusAttr != null)
                    {
                        switch (typeNodeStatusAttr.Value)
                        {
                            case "array":
                                // PTypeOfStatus chooses the element kind. Any value other than
                                // "struct type" gives a plain VariableArray with TypeOf as its
                                // base type.
                                string arrayType = typeNode.Attributes["PTypeOfStatus"].Value;

                                switch (arrayType)
                                {
                                    case "struct type":
                                        VariableStructArray structArrayVariable = new VariableStructArray();
                                        structArrayVariable.BaseType = typeNode.Attributes["TypeOf"].Value;
                                        // The element struct is resolved here so that its Size is
                                        // available later, when an index is turned into a byte
                                        // offset.
                                        structArrayVariable.BaseStruct = GetStructType(variableNode.OwnerDocument, structArrayVariable.BaseType);
                                        variable = structArrayVariable;
                                        break;


                                    case "build-in type":
                                    default:
                                        variable = new VariableArray() { BaseType = typeNode.Attributes["TypeOf"].Value };
                                        break;
                                }

                                // Each LEVEL is appended as one dimension in document order. The
                                // resolver later walks the dimensions in this order to compute
                                // row-major offsets.
                                XmlNodeList levelNodes = typeNode.SelectNodes("DIMENSIONS/LEVEL");

                                foreach (XmlNode item in levelNodes)
                                {
                                    int lobound = int.Parse(item.Attributes["LoBound"].Value);
                                    int upbound = int.Parse(item.Attributes["UpBound"].Value);

                                    ArrayDimensions dimension = new ArrayDimensions()
                                    {
                                        LoBound = lobound,
                                        UpBound = upbound
                                    };

                                    ((VariableArray)variable).Dimensions.Add(dimension);
                                }

                                break;

                            case "struct type":
                                // A struct-typed variable is replaced by a new VariableStruct,
                                // which carries the struct's Size and its members.
                                variable = GetStructType(variableNode.OwnerDocument, variableType);
                                break;
                        }
                    }
                }
            }

            // Type, name and address are set after the shape has been chosen, so they apply to
            // whichever object was built above.
            variable.TypeName = variableNode.Attributes["Type"].Value;
            variable.Name = variableNode.Attributes["LName"].Value;
            variable.Task = null;

            XmlAttribute varAddrAttr = variableNode.Attributes["Addr"];

            if (varAddrAttr != null)
            {
                // Addr is parsed as hexadecimal into 16 bits, so "1A" gives 26. A value above FFFF
                // throws OverflowException, and a missing Addr leaves the address at its default.
                variable.Address = Convert.ToUInt16(varAddrAttr.Value, 16);
            }

            return variable;
        }

        private static VariableStruct GetStructType(XmlDocument xmlDcp, string structType)
        {
            VariableStruct variableStruct = new VariableStruct();

            //build the structure
            XmlNode structNode = xmlDcp.SelectSingleNode(string.Format("//TARGET/GLOBAL/TYPE[@LName='{0}' and @Status='struct type']", structType));

            // The query matches only a TYPE with Status "struct type". If none matches, structNode
            // is null and this line throws.
            variableStruct.Size = int.Parse(structNode.Attributes["Size"].Value);

            XmlNodeList structMemberNodes = structNode.SelectNodes("FIELDS/FIELD");
            Variable structMemberVariable;


            foreach (XmlNode structMemberNode in structMemberNodes)
            {
                // A FIELD is parsed exactly like a global VAR, so struct and array fields are
                // built with their own types.
                structMemberVariable = GetVariable(structMemberNode);
                // ParentOffset is read as a decimal offset inside the struct. The resolver adds it
                // to the running offset when the member is accessed.
                structMemberVariable.ParentOffset = ushort.Parse(structMemberNode.Attributes["ParentOffset"].Value);

                if (structMemberVariable != null)
                {
                    variableStruct.Members.Add(structMemberVariable);
                }
            }


            return variableStruct;
        }
    }
}
