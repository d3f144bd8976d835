// Stand-in for the outside Structured Text compiler CPDev.STComp05: only what the expression
// resolver calls. The tokenizer knows names, decimal integers and one-character symbols; the
// parser knows names, integer literals, indexing with [ ] and member access with '.'; the type
// table holds the elementary types, sized from the virtual machine's specification file.
using System;
using System.Collections.Generic;
using System.Xml;

namespace CPDev.STComp05
{
    public enum STTokenType
    {
        Identifier, IntConstant, Symbol
    }

    public class STToken
    {
        public string Tekst { get; set; }
        public STTokenType Typ { get; set; }
    }

    public class TokenList : List<STToken>
    {
        internal int Position { get; set; }

        /// <summary>
        /// Puts the read position on the first token; false when the list is empty.
        /// </summary>
        public bool AdjustToZeroItem()
        {
            Position = 0;
            return Count > 0;
        }
    }

    public class STTokenizer
    {
        /// <summary>
        /// intFormat is the compiler's integer format code; this stand-in reads decimal
        /// integers only.
        /// </summary>
        public STTokenizer(int intFormat)
        {
        }

        public TokenList TokenizeSTStream(char[] source, int line)
        {
            TokenList tokens = new TokenList();
            int i = 0;
            while (i < source.Length)
            {
                char c = source[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                STToken previous = tokens.Count > 0 ? tokens[tokens.Count - 1] : null;
                // A sign at the start or after '[' or ',' belongs to the integer that follows it.
                bool signed = (c == '-' || c == '+') && i + 1 < source.Length && char.IsDigit(source[i + 1])
                    && (previous == null || previous.Tekst == "[" || previous.Tekst == ",");
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < source.Length && (char.IsLetterOrDigit(source[i]) || source[i] == '_'))
                        i++;
                    tokens.Add(new STToken() { Tekst = new string(source, start, i - start), Typ = STTokenType.Identifier });
                }
                else if (char.IsDigit(c) || signed)
                {
                    i++;
                    while (i < source.Length && char.IsDigit(source[i]))
                        i++;
                    tokens.Add(new STToken() { Tekst = new string(source, start, i - start), Typ = STTokenType.IntConstant });
                }
                else
                {
                    i++;
                    tokens.Add(new STToken() { Tekst = c.ToString(), Typ = STTokenType.Symbol });
                }
            }
            return tokens;
        }
    }

    public class ExpressionNode
    {
        public STToken Data { get; set; }
        public List<ExpressionNode> Nodes { get; private set; }

        public ExpressionNode(STToken data)
        {
            Data = data;
            Nodes = new List<ExpressionNode>();
        }

        public ExpressionNode FirstChildNode
        {
            get { return Nodes.Count > 0 ? Nodes[0] : null; }
        }

        public ExpressionNode LastChildNode
        {
            get { return Nodes.Count > 0 ? Nodes[Nodes.Count - 1] : null; }
        }

        /// <summary>
        /// The depth of the deepest leaf below this node, counted from depth; a leaf gives depth.
        /// </summary>
        public int GetTreeDepth(int depth)
        {
            int deepest = depth;
            foreach (ExpressionNode node in Nodes)
                deepest = Math.Max(deepest, node.GetTreeDepth(depth + 1));
            return deepest;
        }
    }

    public enum AllocStatus
    {
        NotAllocated, Allocated
    }

    /// <summary>
    /// The categories a type query may be limited to; the resolver names none, and an empty
    /// list asks for any type.
    /// </summary>
    public enum STTypeCat
    {
    }

    public class STAbstractType
    {
        internal string Name { get; set; }
        public AllocStatus fAllocated { get; set; }
        public int fAllocSize { get; set; }
    }

    public class STGlobalRoot
    {
        private List<STAbstractType> types = new List<STAbstractType>();

        /// <summary>
        /// Gives the type of that name, in any case, and its index in the table; null and -1
        /// for an unknown name.
        /// </summary>
        public STAbstractType QueryGlobalNameType(string name, out int objIdx, STTypeCat[] categories)
        {
            objIdx = types.FindIndex(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            return objIdx < 0 ? null : types[objIdx];
        }

        internal void AddType(STAbstractType type)
        {
            types.Add(type);
        }
    }

    public class SrcCodeInfo
    {
        public enum SourceType
        {
            EmbeddedInLAD
        }

        public SrcCodeInfo(SourceType source)
        {
        }
    }

    public class STProgram
    {
        public string Nazwa { get; set; }
        public int fSrcLineOffset { get; set; }
        public SrcCodeInfo fSourceCodeInfo { get; set; }
    }

    public class STParser
    {
        private static readonly string[] ElementaryTypes = {
            "BOOL", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "INT", "DINT", "LINT", "USINT", "UINT",
            "UDINT", "ULINT", "REAL", "LREAL", "TIME", "DATE", "TIME_OF_DAY", "TOD", "DATE_AND_TIME",
            "DT", "STRING"
        };

        public class ParserArguments
        {
            public STGlobalRoot GlobalRoot { get; set; }
            public List<string> Errors { get; set; }
            public TokenList Tokens { get; set; }
        }

        public ParserArguments GetDefaultParserArgumentsInstance()
        {
            return new ParserArguments() { GlobalRoot = new STGlobalRoot(), Errors = new List<string>() };
        }

        /// <summary>
        /// Enters the elementary type names, not yet allocated: their sizes come from the
        /// virtual machine's specification.
        /// </summary>
        public void RegisterElementaryTypes(STGlobalRoot root, List<string> errors)
        {
            foreach (string name in ElementaryTypes)
                root.AddType(new STAbstractType() { Name = name, fAllocated = AllocStatus.NotAllocated });
        }

        /// <summary>
        /// Reads the virtual machine's specification, &lt;TYPE Name="INT" Size="2"/&gt; for
        /// each elementary type it implements, and allocates those types with their sizes. A
        /// missing or malformed file gives false and the reason in trace.
        /// </summary>
        public bool LoadInitialDataEx2(string file, ParserArguments args, string version, out string trace)
        {
            try
            {
                XmlDocument spec = new XmlDocument();
                spec.XmlResolver = null;
                spec.Load(file);
                XmlNodeList typeNodes = spec.SelectNodes("//TYPE");
                if (typeNodes.Count == 0)
                    throw new FormatException("no TYPE entries");
                foreach (XmlElement typeNode in typeNodes)
                {
                    STAbstractType type = args.GlobalRoot.QueryGlobalNameType(typeNode.GetAttribute("Name"), out int objIdx, new STTypeCat[0]);
                    if (type == null)
                        throw new FormatException("not an elementary type: " + typeNode.GetAttribute("Name"));
                    type.fAllocSize = int.Parse(typeNode.GetAttribute("Size"));
                    type.fAllocated = AllocStatus.Allocated;
                }
                trace = string.Format("{0}: {1} types", file, typeNodes.Count);
                return true;
            }
            catch (Exception ex)
            {
                trace = string.Format("{0}: {1}", file, ex.Message);
                args.Errors.Add(trace);
                return false;
            }
        }

        /// <summary>
        /// Checks args.Tokens against the expression grammar; result 0 and the tokens when they
        /// form one expression, result 2 and null on a syntax error.
        /// </summary>
        public TokenList ParseExpression(ParserArguments args, out int result)
        {
            ExpressionNode tree;
            result = Parse(args.Tokens, out tree) ? 0 : 2;
            return result == 0 ? args.Tokens : null;
        }

        public bool CreateExpressionTree(STProgram program, TokenList tokens, ParserArguments args, out ExpressionNode tree)
        {
            return Parse(tokens, out tree);
        }

        private static bool Parse(TokenList tokens, out ExpressionNode tree)
        {
            tokens.Position = 0;
            tree = ParseOperand(tokens);
            return tree != null && tokens.Position == tokens.Count;
        }

        /// <summary>
        /// operand := (name | integer) { '[' operand {',' operand} ']' | '.' name }
        /// </summary>
        private static ExpressionNode ParseOperand(TokenList tokens)
        {
            STToken token = Next(tokens);
            if (token == null || token.Typ == STTokenType.Symbol)
                return null;
            ExpressionNode node = new ExpressionNode(token);
            while (tokens.Position < tokens.Count)
            {
                string symbol = tokens[tokens.Position].Tekst;
                if (symbol == "[")
                {
                    tokens.Position++;
                    ExpressionNode index = new ExpressionNode(new STToken() { Tekst = "[]", Typ = STTokenType.Symbol });
                    index.Nodes.Add(node);
                    do
                    {
                        ExpressionNode inner = ParseOperand(tokens);
                        if (inner == null)
                            return null;
                        index.Nodes.Add(inner);
                        token = Next(tokens);
                    } while (token != null && token.Tekst == ",");
                    if (token == null || token.Tekst != "]")
                        return null;
                    node = index;
                }
                else if (symbol == ".")
                {
                    tokens.Position++;
                    token = Next(tokens);
                    if (token == null || token.Typ != STTokenType.Identifier)
                        return null;
                    ExpressionNode member = new ExpressionNode(new STToken() { Tekst = ".", Typ = STTokenType.Symbol });
                    member.Nodes.Add(node);
                    member.Nodes.Add(new ExpressionNode(token));
                    node = member;
                }
                else
                {
                    break;
                }
            }
            return node;
        }

        private static STToken Next(TokenList tokens)
        {
            return tokens.Position < tokens.Count ? tokens[tokens.Position++] : null;
        }
    }
}
