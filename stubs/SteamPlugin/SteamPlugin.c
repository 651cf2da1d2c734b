/* Stand-in for Steam's native plug-in (libSteamPlugin), the exports and structs that SteamPlugin.cs declares.
   Plain C, in memory for the life of the process: the best uploaded score per mission and difficulty (one local
   player), the board SCORE per difficulty as the sum of those best scores over the missions, integer stats and
   unlocked achievements. Requests and uploads complete on the next RunCallbacks. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int position; const char *name; int score; } LeaderboardEntryInternal;
typedef struct {
	int state; const char *levelName; int difficulty; int isGlobal;
	int myPosition; int myScore; int entryCount;
	LeaderboardEntryInternal entries[10];
} LeaderboardInternal;

enum { LBS_INIT, LBS_LOADING_BOARD, LBS_LOADING_ENTRIES, LBS_LOADING_POSITION, LBS_DONE, LBS_ERROR };
enum { SUS_INIT, SUS_UPLOAD, SUS_ERROR, SUS_DONE };

typedef struct { char name[64]; int value; } Named;

static Named scores[64], stats[16], achievements[16];  /* scores: name is "level/difficulty" */
static int scoreCount, statCount, achievementCount;
static int initialized, uploadState = SUS_INIT;
static LeaderboardInternal board;
static char boardLevel[64];

#define say(...) (printf("[steam] " __VA_ARGS__), printf("\n"), fflush(stdout))

static Named *find(Named *list, int *count, int max, const char *name, int add)
{
	for (int i = 0; i < *count; i++)
		if (strcmp(list[i].name, name) == 0) return &list[i];
	if (!add || *count == max) return NULL;
	snprintf(list[*count].name, sizeof list[0].name, "%s", name);
	list[*count].value = 0;
	return &list[(*count)++];
}

static Named *score(const char *level, int difficulty, int add)
{
	char key[64];
	snprintf(key, sizeof key, "%s/%d", level, difficulty);
	return find(scores, &scoreCount, 64, key, add);
}

static const char *player(void)
{
	const char *user = getenv("USER");
	return user && *user ? user : "Player";
}

int InitSteam(void) { initialized = 1; say("init, player %s", player()); return 1; }
int IsInitialized(void) { return initialized; }
void TerminateSteam(void) { initialized = 0; say("terminate"); }
int WantShutdown(void) { return 0; }
const char *GetShutdownMessageRaw(void) { return ""; }

void RunCallbacks(void)
{
	if (uploadState == SUS_UPLOAD) uploadState = SUS_DONE;
	if (board.state != LBS_LOADING_BOARD) return;
	/* One player on the board: rank 1 once a score is uploaded. Global shows ranks 1-10, around me the 10 around the player. */
	Named *mine = score(boardLevel, board.difficulty, 0);
	board.myPosition = mine ? 1 : 0;
	board.myScore = mine ? mine->value : 0;
	int first = board.isGlobal ? 1 : board.myPosition - 4 < 1 ? 1 : board.myPosition - 4;
	board.entryCount = 0;
	if (mine && board.myPosition >= first && board.myPosition < first + 10)
		board.entries[board.entryCount++] = (LeaderboardEntryInternal) { board.myPosition, player(), mine->value };
	board.state = LBS_DONE;
}

void RequestLeaderboard(const char *level, int difficulty, int global)
{
	say("request leaderboard %s, difficulty %d, %s", level, difficulty, global ? "global" : "around me");
	snprintf(boardLevel, sizeof boardLevel, "%s", level);
	board = (LeaderboardInternal) { initialized ? LBS_LOADING_BOARD : LBS_ERROR, boardLevel, difficulty, global != 0 };
}

LeaderboardInternal *GetLeaderboardInternal(void) { return &board; }

void UploadScore(const char *level, int difficulty, int value)
{
	say("upload score %d for %s, difficulty %d", value, level, difficulty);
	Named *best = initialized ? score(level, difficulty, 1) : NULL;
	if (!best) { uploadState = SUS_ERROR; return; }
	if (value > best->value) best->value = value;
	/* the board SCORE at this difficulty: the sum of the best scores over the missions */
	Named *total = score("SCORE", difficulty, 1);
	if (total) {
		char suffix[16];
		snprintf(suffix, sizeof suffix, "/%d", difficulty);
		total->value = 0;
		for (int i = 0; i < scoreCount; i++)
			if (&scores[i] != total && strcmp(strrchr(scores[i].name, '/'), suffix) == 0) total->value += scores[i].value;
	}
	uploadState = SUS_UPLOAD;
}

int GetScoreUploadState(void) { return uploadState; }

void UnlockAchievement(const char *name)
{
	say("achievement %s", name);
	find(achievements, &achievementCount, 16, name, 1);
}

int GetStatInt_Internal(const char *name)
{
	Named *stat = find(stats, &statCount, 16, name, 0);
	say("stat %s is %d", name, stat ? stat->value : 0);
	return stat ? stat->value : 0;
}

void SetStatInt_Internal(const char *name, int value)
{
	say("stat %s = %d", name, value);
	Named *stat = find(stats, &statCount, 16, name, 1);
	if (stat) stat->value = value;
}

void StoreStats(void) { say("store stats"); }
void ResetAllStats(void) { say("reset all stats and achievements"); statCount = achievementCount = 0; }
void CrashAndBurn(const char *msg) { say("crash: %s", msg); exit(1); }
