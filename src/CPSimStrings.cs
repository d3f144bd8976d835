namespace CPSim {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CPSimStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CPSimStrings() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("CPSim.CPSimStrings", typeof(CPSimStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }

        internal static string strAddress {
            get {
                return ResourceManager.GetString("strAddress", resourceCulture);
            }
        }

        internal static string strAddresses {
            get {
                return ResourceManager.GetString("strAddresses", resourceCulture);
            }
        }

        internal static string strAvailableTargets {
            get {
                return ResourceManager.GetString("strAvailableTargets", resourceCulture);
            }
        }

        internal static string strBadFileFormat {
            get {
                return ResourceManager.GetString("strBadFileFormat", resourceCulture);
            }
        }

        internal static string strCancelled {
            get {
                return ResourceManager.GetString("strCancelled", resourceCulture);
            }
        }

        internal static string strCannotConnect {
            get {
                return ResourceManager.GetString("strCannotConnect", resourceCulture);
            }
        }

        internal static string strCannotLoadDataSource {
            get {
                return ResourceManager.GetString("strCannotLoadDataSource", resourceCulture);
            }
        }

        internal static string strChangingRequireRestart {
            get {
                return ResourceManager.GetString("strChangingRequireRestart", resourceCulture);
            }
        }

        internal static string strCodeError {
            get {
                return ResourceManager.GetString("strCodeError", resourceCulture);
            }
        }

        internal static string strCommunication {
            get {
                return ResourceManager.GetString("strCommunication", resourceCulture);
            }
        }

        internal static string strCouldnotLoadCurrentDataSource {
            get {
                return ResourceManager.GetString("strCouldnotLoadCurrentDataSource", resourceCulture);
            }
        }

        internal static string strCPSimProgramName {
            get {
                return ResourceManager.GetString("strCPSimProgramName", resourceCulture);
            }
        }

        internal static string strCurrentTarget {
            get {
                return ResourceManager.GetString("strCurrentTarget", resourceCulture);
            }
        }

        internal static string strDCPFileFilter {
            get {
                return ResourceManager.GetString("strDCPFileFilter", resourceCulture);
            }
        }

        internal static string strDivideByZeroException {
            get {
                return ResourceManager.GetString("strDivideByZeroException", resourceCulture);
            }
        }

        internal static string strErrorDataServer {
            get {
                return ResourceManager.GetString("strErrorDataServer", resourceCulture);
            }
        }

        internal static string strErrorDuringSimulation {
            get {
                return ResourceManager.GetString("strErrorDuringSimulation", resourceCulture);
            }
        }

        internal static string strErrorInProgram {
            get {
                return ResourceManager.GetString("strErrorInProgram", resourceCulture);
            }
        }

        internal static string strErrorLoadingFile {
            get {
                return ResourceManager.GetString("strErrorLoadingFile", resourceCulture);
            }
        }

        internal static string strErrorLog {
            get {
                return ResourceManager.GetString("strErrorLog", resourceCulture);
            }
        }

        internal static string strFunctionalBlocks {
            get {
                return ResourceManager.GetString("strFunctionalBlocks", resourceCulture);
            }
        }

        internal static string strGlobalVariables {
            get {
                return ResourceManager.GetString("strGlobalVariables", resourceCulture);
            }
        }

        internal static string strIllegalOperation {
            get {
                return ResourceManager.GetString("strIllegalOperation", resourceCulture);
            }
        }

        internal static string strInputs {
            get {
                return ResourceManager.GetString("strInputs", resourceCulture);
            }
        }

        internal static string strInstructionPointerPosition {
            get {
                return ResourceManager.GetString("strInstructionPointerPosition", resourceCulture);
            }
        }

        internal static string strInvalidValue {
            get {
                return ResourceManager.GetString("strInvalidValue", resourceCulture);
            }
        }

        internal static string strLoadingCompleted {
            get {
                return ResourceManager.GetString("strLoadingCompleted", resourceCulture);
            }
        }

        internal static string strLoadingCPSim {
            get {
                return ResourceManager.GetString("strLoadingCPSim", resourceCulture);
            }
        }

        internal static string strLoadingDataSource {
            get {
                return ResourceManager.GetString("strLoadingDataSource", resourceCulture);
            }
        }

        internal static string strLoadingDataSources {
            get {
                return ResourceManager.GetString("strLoadingDataSources", resourceCulture);
            }
        }

        internal static string strNativeBlockError {
            get {
                return ResourceManager.GetString("strNativeBlockError", resourceCulture);
            }
        }

        internal static string strOpenSCPAsWell {
            get {
                return ResourceManager.GetString("strOpenSCPAsWell", resourceCulture);
            }
        }

        internal static string strOutputs {
            get {
                return ResourceManager.GetString("strOutputs", resourceCulture);
            }
        }

        internal static string strProgram {
            get {
                return ResourceManager.GetString("strProgram", resourceCulture);
            }
        }

        internal static string strProgramChanged {
            get {
                return ResourceManager.GetString("strProgramChanged", resourceCulture);
            }
        }

        internal static string strReady {
            get {
                return ResourceManager.GetString("strReady", resourceCulture);
            }
        }

        internal static string strRegisteringOPCFailed {
            get {
                return ResourceManager.GetString("strRegisteringOPCFailed", resourceCulture);
            }
        }

        internal static string strReloadProgram {
            get {
                return ResourceManager.GetString("strReloadProgram", resourceCulture);
            }
        }

        internal static string strSaveSession {
            get {
                return ResourceManager.GetString("strSaveSession", resourceCulture);
            }
        }

        internal static string strSCPFileFilter {
            get {
                return ResourceManager.GetString("strSCPFileFilter", resourceCulture);
            }
        }

        internal static string strSelectTarget {
            get {
                return ResourceManager.GetString("strSelectTarget", resourceCulture);
            }
        }

        internal static string strSessionReset {
            get {
                return ResourceManager.GetString("strSessionReset", resourceCulture);
            }
        }

        internal static string strSettings {
            get {
                return ResourceManager.GetString("strSettings", resourceCulture);
            }
        }

        internal static string strSimulationInProgress {
            get {
                return ResourceManager.GetString("strSimulationInProgress", resourceCulture);
            }
        }

        internal static string strSimulationStopped {
            get {
                return ResourceManager.GetString("strSimulationStopped", resourceCulture);
            }
        }

        internal static string strSimulationSuspended {
            get {
                return ResourceManager.GetString("strSimulationSuspended", resourceCulture);
            }
        }

        internal static string strTask {
            get {
                return ResourceManager.GetString("strTask", resourceCulture);
            }
        }

        internal static string strTaskError {
            get {
                return ResourceManager.GetString("strTaskError", resourceCulture);
            }
        }

        internal static string strUnit {
            get {
                return ResourceManager.GetString("strUnit", resourceCulture);
            }
        }

        internal static string strUnknownInstruction {
            get {
                return ResourceManager.GetString("strUnknownInstruction", resourceCulture);
            }
        }

        internal static string strValue {
            get {
                return ResourceManager.GetString("strValue", resourceCulture);
            }
        }

        internal static string strWantContinue {
            get {
                return ResourceManager.GetString("strWantContinue", resourceCulture);
            }
        }
    }
}
