// Stand-in for the native log library behind Module1's externs, which can't be had: a small
// working replacement that exports the functions the managed library calls. Built with
// g++ -shared -fPIC into libITLogLib.so beside each program that loads it.
//
// On the first OpenChannel the library initializes itself and reads the optional ITLogLib.cfg in
// the current directory: lines "ChannelName=log file path", blank and '#' lines skipped. A channel
// it doesn't name writes to ChannelName.log in the current directory. Each entry is one line,
// "yyyy-MM-dd HH:mm:ss<TAB>LEVEL<TAB>Module<TAB>Case<TAB>Text", flushed at once.
#include <cstdio>
#include <ctime>
#include <fstream>
#include <map>
#include <new>
#include <string>
#include <unistd.h>

struct ITLogMsgX
{
	std::string Module, Case, Channel, Text;
	int Level;
	bool Committed;
};
static_assert(sizeof(ITLogMsgX) == 136, "ITLogMsgX's Size in NativeTypes.cs must match");

struct Channel
{
	std::string LogFile;
	FILE* Stream;
};

static bool g_Initialized = false;
static std::string g_ConfigFile, g_CurrentDirectory, g_LastErrorDescription;
static short g_LastErrorCode = 0;
static std::map<std::string, std::string> g_ConfiguredLogFiles;
static std::map<std::string, Channel> g_Channels;

enum { ERROR_CANNOT_OPEN_LOG_FILE = 1, ERROR_CHANNEL_NOT_OPEN = 2 };

static std::string Str(const char* s)
{
	return s ? s : "";
}

static bool SetError(short Code, const std::string& Description)
{
	g_LastErrorCode = Code;
	g_LastErrorDescription = Description;
	return false;
}

static void Initialize()
{
	char buffer[4096];
	g_CurrentDirectory = getcwd(buffer, sizeof(buffer)) ? buffer : ".";
	g_ConfigFile = g_CurrentDirectory + "/ITLogLib.cfg";
	std::ifstream config(g_ConfigFile);
	std::string line;
	while (std::getline(config, line))
	{
		if (!line.empty() && line.back() == '\r')
			line.pop_back();
		size_t equals = line.find('=');
		if (line.empty() || line[0] == '#' || equals == std::string::npos)
			continue;
		g_ConfiguredLogFiles[line.substr(0, equals)] = line.substr(equals + 1);
	}
	g_Initialized = true;
}

static bool WriteEntry(const std::string& ChannelName, int Level, const std::string& Module,
	const std::string& Case, const std::string& Text)
{
	static const char* const LevelNames[] = { "ERROR", "WARNING", "INFO", "DEBUG" };
	auto channel = g_Channels.find(ChannelName);
	if (channel == g_Channels.end())
		return SetError(ERROR_CHANNEL_NOT_OPEN, "Log channel '" + ChannelName + "' is not open");
	char time[32];
	std::time_t now = std::time(nullptr);
	std::strftime(time, sizeof(time), "%Y-%m-%d %H:%M:%S", std::localtime(&now));
	std::fprintf(channel->second.Stream, "%s\t%s\t%s\t%s\t%s\n", time, LevelNames[Level],
		Module.c_str(), Case.c_str(), Text.c_str());
	std::fflush(channel->second.Stream);
	return true;
}

extern "C" {

bool IsLibInitialized() { return g_Initialized; }
const char* GetConfigFile() { return g_ConfigFile.c_str(); }
const char* GetLastErrorDescription() { return g_LastErrorDescription.c_str(); }
short GetLastErrorCode() { return g_LastErrorCode; }

bool OpenChannel(const char* ChannelName)
{
	if (!g_Initialized)
		Initialize();
	std::string name = Str(ChannelName);
	if (g_Channels.count(name))
		return true;
	auto configured = g_ConfiguredLogFiles.find(name);
	std::string logFile = configured != g_ConfiguredLogFiles.end() ? configured->second : name + ".log";
	if (logFile[0] != '/')
		logFile = g_CurrentDirectory + "/" + logFile;
	FILE* stream = std::fopen(logFile.c_str(), "a");
	if (!stream)
		return SetError(ERROR_CANNOT_OPEN_LOG_FILE, "Cannot open the log file '" + logFile + "'");
	g_Channels[name] = Channel { logFile, stream };
	return true;
}

bool IsChannelOpen(const char* ChannelName)
{
	return g_Channels.count(Str(ChannelName)) != 0;
}

const char* GetCurrentLogFile(const char* ChannelName)
{
	auto channel = g_Channels.find(Str(ChannelName));
	return channel != g_Channels.end() ? channel->second.LogFile.c_str() : "";
}

bool QuickLogWithLevel(const char* Module, const char* Case, const char* Text, short Level, const char* ChannelName)
{
	return WriteEntry(Str(ChannelName), Level, Str(Module), Str(Case), Str(Text));
}

void InitLogMsg(ITLogMsgX* LogMsg, const char* Module, const char* Case, int Level, const char* ChannelName)
{
	new (LogMsg) ITLogMsgX { Str(Module), Str(Case), Str(ChannelName), "", Level, false };
}

ITLogMsgX* LogMsgWrite(ITLogMsgX* LogMsg, const char* Text)
{
	LogMsg->Text += Str(Text);
	return LogMsg;
}

bool CommitLogMsg(ITLogMsgX* LogMsg)
{
	if (!LogMsg || LogMsg->Committed)
		return false;
	LogMsg->Committed = WriteEntry(LogMsg->Channel, LogMsg->Level, LogMsg->Module, LogMsg->Case, LogMsg->Text);
	return LogMsg->Committed;
}

ITLogMsgX* DestroyLogMsg(ITLogMsgX* LogMsg)
{
	LogMsg->~ITLogMsgX();
	return LogMsg;
}

bool DeinitializeLib()
{
	if (!g_Initialized)
		return false;
	for (auto& channel : g_Channels)
		std::fclose(channel.second.Stream);
	g_Channels.clear();
	g_ConfiguredLogFiles.clear();
	g_ConfigFile.clear();
	g_Initialized = false;
	return true;
}

}
