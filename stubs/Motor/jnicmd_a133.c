/* Stand-in for the robot's motor library jnicmd_a133, which drives the robot's DC motors on the
   device: each command is printed and succeeds (0). Built as libjnicmd_a133.so by Engine.csproj. */
#include <stdio.h>

static int command(const char *name) { printf("motor: %s\n", name); fflush(stdout); return 0; }

int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorForward(void) { return command("forward"); }
int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorBackward(void) { return command("backward"); }
int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorStop(void) { return command("stop"); }
int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnLeft(void) { return command("turn left"); }
int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnRight(void) { return command("turn right"); }
