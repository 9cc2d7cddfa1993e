/*
 * Stand-in for SendARP of the Windows IP helper library (iphlpapi.dll), for Linux, where that
 * library does not exist. It sends one UDP datagram to the target's port 9, so that the kernel
 * resolves the address, then reads the kernel's ARP table for a complete entry of that address.
 * The build compiles it into the program's folder as libiphlpapi.dll.so, where .NET looks for
 * iphlpapi.dll on Linux.
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define ERROR_BAD_NET_NAME 67
#define ERROR_BUFFER_OVERFLOW 111

/* Looks the IPv4 address up in /proc/net/arp; 1 and the 6 bytes when a complete entry is found. */
static int find_entry(unsigned int destination, unsigned char *mac)
{
	char line[256];
	char ip[64];
	char hw[64];
	unsigned int flags;
	int found = 0;
	FILE *table = fopen("/proc/net/arp", "r");
	if (table == NULL) {
		return 0;
	}
	while ((found == 0) && (fgets(line, sizeof(line), table) != NULL)) {
		if ((sscanf(line, "%63s %*s %x %63s", ip, &flags, hw) == 3) && (inet_addr(ip) == destination) && ((flags & 0x2) != 0)) {
			found = (sscanf(hw, "%hhx:%hhx:%hhx:%hhx:%hhx:%hhx", &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5]) == 6);
		}
	}
	fclose(table);
	return found;
}

unsigned int SendARP(unsigned int destination, unsigned int source, void *mac, unsigned int *length)
{
	struct sockaddr_in target;
	int sock;
	int i;
	(void)source;
	if (*length < 6) {
		return ERROR_BUFFER_OVERFLOW;
	}
	memset(&target, 0, sizeof(target));
	target.sin_family = AF_INET;
	target.sin_port = htons(9);
	target.sin_addr.s_addr = destination;
	sock = socket(AF_INET, SOCK_DGRAM, 0);
	if (sock >= 0) {
		sendto(sock, "", 0, 0, (struct sockaddr *)&target, sizeof(target));
		close(sock);
	}
	/* Waits up to about a second for the kernel to complete the entry. */
	for (i = 0; i < 20; i++) {
		if (find_entry(destination, (unsigned char *)mac) == 1) {
			*length = 6;
			return 0;
		}
		usleep(50000);
	}
	return ERROR_BAD_NET_NAME;
}
