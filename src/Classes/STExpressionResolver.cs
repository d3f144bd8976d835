/*
 * Turns an ST expression text, such as a variable name, a struct member access or an array
 * element, into an absolute address and a type name, using the variables read from a DCP file.
 * Create loads the VM type definitions into the parser, which makes elementary type sizes known,
 * and then reads the project variables. For each query the expression is tokenized, parsed and
 * built into a tree. SearchExpressionTree then walks that tree and fills a SearchData with the
 * variable reached, its base address and the accumulated byte offset. The parser and its argument
 * object are shared by all calls, and each call overwrites their token list.
 */
using CPDev.STComp05;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CPSim.Classes
{
    public class STExpressionResolver
    {
        /// <summary>
        /// Set only by Create; the constructor is private, so every working instance comes from
        /// Create.
        /// </summary>
        private List<Variable> projectVariables;

        private STTokenizer tkn;
        private STParser parser;
        /// <summary>
        /// Holds the global type root that later queries use to look up base-type sizes, as well as
        /// the token list for the current parse.
        /// </summary>
        private STParser.ParserArguments parserArg;

        /// <summary>
        /// Maps a name to a variable, or to null when the name is unknown; SearchExpressionTree
        /// uses it to resolve identifiers.
        /// </summary>
        public delegate Variable VariableCheck(string name);
        /// <summary>
        /// Accumulates the result of one tree walk: the variable reached, that variable's address,
        /// and the bytes added by index and member steps.
        /// </summary>
        private class SearchData
        {
            public Variable parentVariable;
            public uint baseAddress;
            public uint totalOffset;

            public SearchData()
            {
                parentVariable = null;
                baseAddress = 0;
                totalOffset = 0;
            }

            /// <summary>
            /// For example, a base of 0x100 and an offset of 12 give 0x10C.
            /// </summary>
            public uint AbsoluteAddress
            {
                get { return baseAddress + totalOffset; }
            }
        }

        private STExpressionResolver()
        {
            tkn = new STTokenizer(6); //6xintFormat
            parser = new STParser();
            parserArg = parser.GetDefaultParserArgumentsInstance();
            // Elementary types are registered in GlobalRoot so that QueryGlobalNameType can report
            // their allocated sizes when array offsets are computed.
            parser.RegisterElementaryTypes(parserArg.GlobalRoot, parserArg.Errors);
        }

        public static STExpressionResolver Create(string dcpFile)
        {
            STExpressionResolver resolver = new STExpressionResolver();

            string vmVarsFile = DcpParser.GetVMSpecification(dcpFile);

            // A relative path is resolved against the folder of the executing assembly, not
            // against the current directory. Uri.LocalPath turns CodeBase, which is a URI, into a
            // file path.
            if (!Path.IsPathRooted(vmVarsFile))
            {       
                string path = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                vmVarsFile = Path.Combine(Path.GetDirectoryName(path), vmVarsFile);
            }

            string trace;
            // If the VM data fails to load, the resolver is discarded and Create returns null. The
            // trace text is not used.
            if (!resolver.parser.LoadInitialDataEx2(vmVarsFile, resolver.parserArg, "2.5", out trace))
            {
                return null;
            }

            // The DCP file is loaded a second time here to build the variable list.
            resolver.projectVariables = DcpParser.GetVariables(dcpFile);

            return resolver;
        }

        public List<Variable> GetVariables()
        {
            return projectVariables;
        }

        /// <summary>
        /// Re-parses the expression on every call. Any failure, including a caught bounds or type
        /// error, ends in this generic exception.
        /// </summary>
        public uint GetExpressionAddress(string expression)
        {
            SearchData data = ParseExpressionTree(expression);
            if (data != null)
            {
                return data.AbsoluteAddress;
            }

            throw new Exception(string.Format("Cannot determine address of: {0}", expression));
        }

        /// <summary>
        /// Returns an empty string when resolution fails, where GetExpressionAddress throws
        /// instead.
        /// </summary>
        public string GetExpressionType(string expression)
        {
            SearchData data = ParseExpressionTree(expression);
            if (data != null && data.parentVariable != null)
            {
                // For an array, the element type is returned, and that also holds for a bare array
                // name with no index. TypeName is the fallback when BaseType is empty.
                VariableArray arrVar = data.parentVariable as VariableArray;
                if (arrVar == null)
                {
                    return data.parentVariable.TypeName;
                }

                if (string.IsNullOrEmpty(arrVar.BaseType))
                {
                    return arrVar.TypeName;
                }

                return arrVar.BaseType;
            }

            return string.Empty;
        }

        private SearchData ParseExpressionTree(string expression)
        {
            SearchData data = null;
            TokenList tokenList = tkn.TokenizeSTStream(expression.ToCharArray(), 1);

            // If AdjustToZeroItem reports false, nothing is parsed and null is returned.
            if (tokenList.AdjustToZeroItem())
            {

                try
                {

                    parserArg.Tokens = tokenList;
                    int parserResult;
                    TokenList tListEx = parser.ParseExpression(parserArg, out parserResult);

                    // Only parser result codes 0 and 1 go on to tree building; any other code
                    // yields null.
                    if (parserResult == 0 || parserResult == 1)
                    {
                        if (tListEx != null)
                        {
                            ExpressionNode tree;
                            // A temporary program named "<internal>" is passed to
                            // CreateExpressionTree, so the tree is not built against any user
                            // program.
                            STProgram program = new STProgram();


                            program.Nazwa = "<internal>";
                            program.fSrcLineOffset = 0;
                            program.fSourceCodeInfo = new SrcCodeInfo(SrcCodeInfo.SourceType.EmbeddedInLAD);

                            if (parser.CreateExpressionTree(program, tListEx, parserArg, out tree))
                            {
                                // The search data is returned only when the whole walk succeeds.
                                // Partly filled data from a failed walk is discarded.
                                data = new SearchData();

                                if (SearchExpressionTree(tree, FindVariableByName, data).Key)
                                {
                                    return data;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Every exception from parsing or from the walk, including out-of-bounds and
                    // unresolved-type errors, becomes null here, so their messages do not reach
                    // callers.
                    return null;
                }
            }

            return null;
        }

        private Variable FindVariableByName(string nameToCheck)
        {
            // Matches names ignoring case and returns the first match, or null when there is none.
            return projectVariables.Find(v => v.Name.Equals(nameToCheck, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Dispatches on the node: "[]", ".", identifier, integer constant, and anything else
        /// fails. Key reports success; Value carries the identifier involved, or the name that
        /// failed, or null.
        /// </summary>
        private KeyValuePair<bool, string> SearchExpressionTree(ExpressionNode node, VariableCheck variableCheck, SearchData data)
        {

            if (node.Data.Tekst.Equals("[]"))
            {
                //check the array index - i.e.
                //MADC_gaw_TEST[MADC_cinx_V_BAT] - are the inner variables defined? 

                bool success = true;
                // Counts the index positions already handled. The first child is the array
                // operand, which is resolved into data and does not advance this count.
                int dimension = 0;

                foreach (ExpressionNode innerNode in node.Nodes)
                {
                    // A non-constant child is resolved by recursion. The array operand resolves
                    // into data; a variable used as an index is only checked in its own search
                    // data, so it leaves parentVariable and the address alone, and takes its
                    // dimension slot.
                    if (innerNode.Data.Typ != STTokenType.IntConstant)
                    {
                        bool isIndex = innerNode != node.FirstChildNode;
                        KeyValuePair<bool, string> result = SearchExpressionTree(innerNode, variableCheck, isIndex ? new SearchData() : data);
                        success &= result.Key;
                        if (isIndex)
                            dimension++;
                    }
                    else
                    {
                        // A constant index relies on the first child having already set
                        // parentVariable to the array. The index is applied only when ArraySize is
                        // above zero.
                        if (data.parentVariable.ArraySize > 0)
                        {
                            //get dimension offset
                            VariableArray variableArray = data.parentVariable as VariableArray;

                            int offset;
                            // Constant text that does not parse as int adds no offset but still
                            // uses up a dimension slot.
                            if (int.TryParse(innerNode.Data.Tekst, out offset))
                            {
                                if (variableArray.Dimensions[dimension].LoBound <= offset
                                    && variableArray.Dimensions[dimension].UpBound >= offset)
                                {
                                    // The index is rebased to zero, so index 3 of an array
                                    // declared 1..5 becomes 2.
                                    offset -= variableArray.Dimensions[dimension].LoBound;

                                    int iBaseTypeSize = 0;

                                    if (variableArray is VariableStructArray)
                                    {
                                        VariableStructArray variableStructArray = variableArray as VariableStructArray;

                                        if (variableStructArray.BaseStruct == null)
                                        {
                                            throw new Exception(string.Format("Cannot resolve type: {0}", variableArray.Type));
                                        }

                                        // For a struct array, each element is as large as the
                                        // struct's Size.
                                        iBaseTypeSize = variableStructArray.BaseStruct.Size;
                                    }
                                    else
                                    {
                                        STAbstractType iecBaseType = parserArg.GlobalRoot.QueryGlobalNameType(variableArray.BaseType, out _, new STTypeCat[0]) as STAbstractType;
                                        if (iecBaseType == null)
                                        {
                                            throw new Exception(string.Format("Cannot resolve base type: {0} of {1}", variableArray.BaseType, variableArray.Type));
                                        }

                                        // Elementary element sizes come from the registered types
                                        // and are usable only once they are allocated.
                                        if (iecBaseType.fAllocated == AllocStatus.Allocated)
                                        {
                                            iBaseTypeSize = iecBaseType.fAllocSize;
                                        }
                                        else
                                        {
                                            throw new Exception(string.Format("Cannot determine type size: {0}", variableArray.BaseType));
                                        }
                                    }

                                    // Row-major layout: the index is multiplied by the Size of
                                    // every dimension after the current one. If the next dimension
                                    // has Size 4 and the element size is 2, index 1 in the first
                                    // dimension adds 1*4*2 = 8 bytes.
                                    int nested_multiplier = 1;
                                    for (int i = variableArray.Dimensions.Count - 1; i > dimension; i--)
                                    {
                                        nested_multiplier *= variableArray.Dimensions[i].Size;
                                    }

                                    offset *= nested_multiplier;
                                    offset *= iBaseTypeSize;

                                    // Offsets accumulate, so later indices and member offsets add
                                    // on top of this one.
                                    data.totalOffset += (uint)offset;
                                }
                                else
                                {
                                    // The message names the array and its bounds for the current
                                    // dimension.
                                    throw new Exception(string.Format("Index {0} out of bounds: [{1}..{2}]", variableArray.Name, variableArray.Dimensions[dimension].LoBound, variableArray.Dimensions[dimension].UpBound));
                                }
                            }
                        }

                        // Advances once for every constant, whether or not an offset was added.
                        dimension++;
                    }
                }



                // Success is the AND of all non-constant children; constant indices either apply
                // or throw.
                return new KeyValuePair<bool, string>(success, null);
            }
            else if (node.Data.Tekst.Equals("."))
            {
                // A depth of zero means the left side is a single identifier, which is resolved
                // directly here and not by recursion.
                if (node.FirstChildNode.GetTreeDepth(0) == 0)
                {
                    Variable firstVariable = variableCheck(node.FirstChildNode.Data.Tekst);
                    if (firstVariable == null)
                    {
                        return new KeyValuePair<bool, string>(false, node.FirstChildNode.Data.Tekst);
                    }

                    data.parentVariable = firstVariable;
                    data.baseAddress = firstVariable.Address;

                    // For a struct, the member named by the last child is found ignoring case, and
                    // its ParentOffset is added. An unknown member fails and reports the member
                    // name.
                    if (firstVariable is VariableStruct)
                    {
                        if (node.LastChildNode != null)
                        {
                            VariableStruct variableStruct = firstVariable as VariableStruct;
                            Variable memberVariable = variableStruct.Members.Find(m => m.Name.Equals(node.LastChildNode.Data.Tekst, StringComparison.InvariantCultureIgnoreCase));
                            if (memberVariable != null)
                            {
                                data.parentVariable = memberVariable;
                                data.totalOffset += memberVariable.ParentOffset;
                                return new KeyValuePair<bool, string>(true, node.FirstChildNode.Data.Tekst);
                            }
                        }

                        return new KeyValuePair<bool, string>(false, node.LastChildNode.Data.Tekst);
                    }
                    else
                    {
                        // For a variable that is not a struct, the member name is not looked up,
                        // so the result keeps the variable's own address and type.
                        return new KeyValuePair<bool, string>(true, node.FirstChildNode.Data.Tekst);
                    }
                }
                else
                {
                    // A deeper left side, such as a.b.c or arr[2].x, is resolved into the same
                    // data first. The member is then applied to whatever that resolution reached.
                    KeyValuePair<bool, string> left = SearchExpressionTree(node.FirstChildNode, variableCheck, data);

                    if (left.Key)
                    {
                        if (data.parentVariable is VariableStruct)
                        {
                            VariableStruct variableStruct = (VariableStruct)data.parentVariable;
                            Variable structMemberVariable = variableStruct.Members.Find(m => m.Name.Equals(node.LastChildNode.Data.Tekst, StringComparison.InvariantCultureIgnoreCase));
                            if (structMemberVariable != null)
                            {
                                data.parentVariable = structMemberVariable;
                                data.totalOffset += structMemberVariable.ParentOffset;
                                return new KeyValuePair<bool, string>(true, node.LastChildNode.Data.Tekst);
                            }
                        }
                        else if (data.parentVariable is VariableStructArray)
                        {
                            // After an indexed struct array such as arr[2].x, parentVariable is
                            // still the array and the element offset is already added, so only the
                            // member's ParentOffset is added here.
                            VariableStructArray variableStructArray = (VariableStructArray)data.parentVariable;

                            foreach (Variable memberVariable in variableStructArray.BaseStruct.Members)
                            {
                                if (memberVariable.Name.Equals(node.LastChildNode.Data.Tekst, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    data.parentVariable = memberVariable;
                                    data.totalOffset += memberVariable.ParentOffset;
                                    return new KeyValuePair<bool, string>(true, node.LastChildNode.Data.Tekst);
                                }
                            }
                        }
                    }

                    // Any failure on this path returns false with no name.
                    return new KeyValuePair<bool, string>(false, null);
                }
            }
            else if (node.Data.Typ == STTokenType.Identifier)
            {
                // Sets the base address and leaves the offset alone. When the identifier is used
                // as an index, this runs on a throwaway SearchData.
                Variable variable = variableCheck(node.Data.Tekst);

                if (variable != null)
                {
                    data.parentVariable = variable;
                    data.baseAddress = variable.Address;
                    return new KeyValuePair<bool, string>(true, node.Data.Tekst);
                }
                else
                {
                    return new KeyValuePair<bool, string>(false, node.Data.Tekst);
                }
            }
            else if (node.Data.Typ == STTokenType.IntConstant)
            {
                // This path looks only at Dimensions[0] and adds no nested multiplier.
                if (data.parentVariable is VariableArray)
                {
                    VariableArray variableArray = data.parentVariable as VariableArray;

                    int offset;
                    if (int.TryParse(node.Data.Tekst, out offset))
                    {
                        if (variableArray.Dimensions[0].LoBound <= offset
                            && variableArray.Dimensions[0].UpBound >= offset)
                        {
                            offset -= variableArray.Dimensions[0].LoBound;

                            int iBaseTypeSize = 0;

                            if (variableArray is VariableStructArray)
                            {
                                VariableStructArray variableStructArray = variableArray as VariableStructArray;

                                if (string.IsNullOrEmpty(variableStructArray.BaseType))
                                {
                                    throw new Exception(string.Format("Cannot resolve type: {0}", variableArray.Type));
                                }

                                iBaseTypeSize = variableStructArray.BaseStruct.Size;
                            }
                            else
                            {
                                STAbstractType iecBaseType = parserArg.GlobalRoot.QueryGlobalNameType(variableArray.BaseType, out _, new STTypeCat[0]) as STAbstractType;
                                if (iecBaseType == null)
                                {
                                    throw new Exception(string.Format("Cannot resolve base type: {0} of {1}", variableArray.BaseType, variableArray.Type));
                                }

                                if (iecBaseType.fAllocated == AllocStatus.Allocated)
                                {
                                    iBaseTypeSize = iecBaseType.fAllocSize;
                                }
                                else
                                {
                                    throw new Exception(string.Format("Cannot determine type size: {0}", variableArray.BaseType));
                                }
                            }


                            // For example, index 4 of an array declared 0..9 with element size 2
                            // adds 8 bytes.
                            offset *= iBaseTypeSize;
                            data.totalOffset += (uint)offset;

                            return new KeyValuePair<bool, string>(true, node.Data.Tekst);
                        }
                        else
                        {
                            throw new Exception(string.Format("Index {0} out of bounds: [{1}..{2}]", variableArray.Name, variableArray.Dimensions[0].LoBound, variableArray.Dimensions[0].UpBound));
                        }
                    }

                    return new KeyValuePair<bool, string>(false, node.Data.Tekst);
                }

                // When no array has been reached, a constant succeeds and leaves data unchanged.
                return new KeyValuePair<bool, string>(true, node.Data.Tekst);
            }

            // Any other node, such as an operator or a call, is not supported and fails.
            return new KeyValuePair<bool, string>(false, null);
        }
    }
}
